/*
 * Settings for the native worksheet steps, all derived from ExcelNativeSessionBinder. Each raw
 * text setting has a read-only partner with an R prefix. The partner passes the raw value through
 * the inherited Text or Number on every read, with nothing cached, so a change to the raw property
 * shows at once. Steps on one named worksheet share NativeWorksheetBinder, and copy and move share
 * NativeWorksheetPairBinder.
 */
namespace BelveNex.Plugins.Excel.Binders.ExcelNative
{
    using BelveNex.Plugins.Excel.Actions;

    /// <summary>A native step on one worksheet, named by WorkbookSheet.</summary>
    public class NativeWorksheetBinder : ExcelNativeSessionBinder
    {
        public string WorkbookSheet { get; set; }

        public string RWorkbookSheet => Text(WorkbookSheet);
    }

    public class AddWorksheetNativeBinder : NativeWorksheetBinder
    {
        public SheetNativeType SheetType { get; set; }

        public InsertWorksheetType Type { get; set; }

        /// <summary>
        /// WorkbookTemplate is inherited from ConnectWorkbookBinder, and only this binder exposes
        /// its Text-read form.
        /// </summary>
        public string RWorkbookTemplate => Text(WorkbookTemplate);
    }

    public class ActivateWorksheetNativeBinder : ExcelNativeSessionBinder
    {
        /// <summary>
        /// Name and Index match the two ways this binder can name a worksheet: Worksheet, or
        /// WorksheetIndex, which RWorksheetIndex reads as a number.
        /// </summary>
        public ListItemColumns Columns { get; set; }

        public string Worksheet { get; set; }

        public string RWorksheet => Text(Worksheet);

        public string WorksheetIndex { get; set; }

        public int RWorksheetIndex => Number(WorksheetIndex);
    }

    public class GetActiveWorksheetNativeBinder : ExcelNativeSessionBinder
    {
        /// <summary>
        /// Each flag sits beside the result name it goes with: SetWorksheetVariable with
        /// ResultWorksheet, and SetIndexVariable with ResultIndex.
        /// </summary>
        public bool SetWorksheetVariable { get; set; }

        public string ResultWorksheet { get; set; }

        public string RResultWorksheet => Text(ResultWorksheet);

        public bool SetIndexVariable { get; set; }

        public string ResultIndex { get; set; }

        public string RResultIndex => Text(ResultIndex);
    }

    public class ListWorksheetNativeBinder : ExcelNativeSessionBinder
    {
        public string Dataset { get; set; }

        public string RDataset => Text(Dataset);
    }

    /// <summary>A worksheet moved or copied: the source and the destination worksheets.</summary>
    public class NativeWorksheetPairBinder : ExcelNativeSessionBinder
    {
        public string WorkbookSheetSource { get; set; }

        public string RWorkbookSheetSource => Text(WorkbookSheetSource);

        public string WorkbookSheetDestination { get; set; }

        public string RWorkbookSheetDestination => Text(WorkbookSheetDestination);
    }

    public class CopyWorksheetNativeBinder : NativeWorksheetPairBinder
    {
        public CopyWorkSheetType CopyWorkSheetType { get; set; }

        /// <summary>
        /// SourceWorkbook has no Text-read partner, unlike the worksheet names it is used with.
        /// </summary>
        public string SourceWorkbook { get; set; }
    }

    public class MoveWorksheetNativeBinder : NativeWorksheetPairBinder
    {
        public MoveWorkSheetType MoveWorkSheetType { get; set; }
    }

    public class RenameWorksheetNativeBinder : NativeWorksheetBinder
    {
        public string WorkbookSheetNewName { get; set; }

        public string RWorkbookSheetNewName => Text(WorkbookSheetNewName);
    }

    public class RemoveWorksheetNativeBinder : NativeWorksheetBinder
    {
    }

    public class HideUnhideWorksheetNativeBinder : NativeWorksheetBinder
    {
        public HideUnHideAction Action { get; set; }
    }
}
