namespace BelveNex.Plugins.Excel.Binders.Excel
{
    using BelveNex.Plugins.Excel.Actions;
    using BelveNex.Plugins.Excel.Binders.ExcelNative;

    // The Excel family's cell and worksheet steps take the same settings as their ExcelNative twins.

    public class SetCellBinder : SetCellNativeBinder
    {
    }

    public class GetCellBinder : GetCellNativeBinder
    {
        public bool Fomatted { get; set; }
    }

    public class ActivateCellBinder : ActivateCellNativeBinder
    {
    }

    public class GetActiveCellBinder : GetActiveCellNativeBinder
    {
    }

    public class ActivateWorksheetBinder : ActivateWorksheetNativeBinder
    {
    }

    public class GetActiveWorksheetBinder : GetActiveWorksheetNativeBinder
    {
    }

    /// <summary>A range of cells read into a dataset, from a start cell to an end cell.</summary>
    public class CellsToDatasetBinder : NativeRangeBinder<CellTypeMini>
    {
        public string RWorksheet => Text(Worksheet);
    }

    /// <summary>A host dataset written into cells from a start cell, with its column names first when ColumnName.</summary>
    public class DatasetToCellsBinder : CellsToDatasetBinder
    {
        public bool ColumnName { get; set; }
    }

    public class AddWorksheetBinder : SessionBinder
    {
        public SheetType SheetType { get; set; }

        public InsertWorksheetType Type { get; set; }

        public string WorkbookSheet { get; set; }

        public string RWorkbookSheet => Text(WorkbookSheet);

        public string RWorkbookTemplate => Text(WorkbookTemplate);
    }

    /// <summary>The workbook to open, the macro to run in it, and the file to save the result as.</summary>
    public class RunMacroBinder : ActivityBinder
    {
        public string POpenFile { get; set; }

        public string RPOpenFile => Text(POpenFile);

        public string MacroName { get; set; }

        public string RMacroName => Text(MacroName);

        public string SaveFile { get; set; }

        public string RSaveFile => Text(SaveFile);

        public bool WorkbookExist { get; set; }

        public bool Invisible { get; set; }

        public WorksheetType TypeWorksheet { get; set; }

        public string Worksheet { get; set; }

        public string RWorksheet => Text(Worksheet);

        public string CellRef { get; set; }
    }
}
