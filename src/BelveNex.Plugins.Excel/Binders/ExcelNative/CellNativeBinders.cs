/*
 * Settings for the ExcelNative steps that work on single cells, cell ranges, cell searches and
 * hyperlinks. Each raw setting is kept as a string, and an R-prefixed property passes it through
 * Text, or through Number where a position is meant. NativeCellBinder holds the worksheet choice
 * and one cell, and NativeRangeBinder adds a start cell, an end cell and a dataset name on top of
 * that. The concrete binders each add the options of one step. The Excel family's cell binders
 * inherit these classes, so a change here changes both families.
 */
namespace BelveNex.Plugins.Excel.Binders.ExcelNative
{
    using BelveNex.Plugins.Excel.Actions;

    /// <summary>
    /// A step on one cell of the active or a named worksheet, by reference or position;
    /// TCellType is the kind of cell setting (CellTypeMode) that it offers.
    /// </summary>
    public class NativeCellBinder<TCellType> : ExcelNativeSessionBinder
    {
        /// <summary>
        /// Chooses between the active worksheet and the one Worksheet names.
        /// </summary>
        public WorksheetType TypeWorksheet { get; set; }

        public string Worksheet { get; set; }

        public TCellType CellTypeMode { get; set; }

        /// <summary>
        /// The single cell as a reference. ResultCellRow and ResultCellColumn give the same cell as
        /// a position, and each is read as an int through Number.
        /// </summary>
        public string ResultCellReference { get; set; }

        public string RResultCellReference => Text(ResultCellReference);

        public string ResultCellRow { get; set; }

        public int RResultCellRow => Number(ResultCellRow);

        public string ResultCellColumn { get; set; }

        public int RResultCellColumn => Number(ResultCellColumn);
    }

    /// <summary>A step on a range of cells, from a start cell to an end cell, and a host dataset.</summary>
    public class NativeRangeBinder<TCellType> : NativeCellBinder<TCellType>
    {
        /// <summary>
        /// Name of the host dataset that the range is read into or written from.
        /// </summary>
        public string Dataset { get; set; }

        public string RDataset => Text(Dataset);

        /// <summary>
        /// The range's corners as references. The Row and Column pairs below give the same corners
        /// as positions. The client's GetCellColumnValueByReference turns references into positions
        /// before it reads, so both forms end in the same loop.
        /// </summary>
        public string ResultStartCell { get; set; }

        public string RResultStartCell => Text(ResultStartCell);

        public string ResultEndCell { get; set; }

        public string RResultEndCell => Text(ResultEndCell);

        public string ResultStartRow { get; set; }

        public int RResultStartRow => Number(ResultStartRow);

        public string ResultEndRow { get; set; }

        public int RResultEndRow => Number(ResultEndRow);

        public string ResultStartColumn { get; set; }

        public int RResultStartColumn => Number(ResultStartColumn);

        public string ResultEndColumn { get; set; }

        public int RResultEndColumn => Number(ResultEndColumn);
    }

    /// <summary>
    /// DelimiterType, CustomDelimiter and ListTravers match the same-named settings of
    /// ListTextConstructs, which the client's SetCellByListReference takes to spread a delimited
    /// list over cells from a start cell.
    /// </summary>
    public class SetCellNativeBinder : NativeRangeBinder<CellTypeMini>
    {
        public SetterType SetterType { get; set; }

        public string ResultNewValue { get; set; }

        public bool ColumnName { get; set; }

        public string ContentText { get; set; }

        public string RContentText => Text(ContentText);

        public DelimiterType DelimiterType { get; set; }

        public string CustomDelimiter { get; set; }

        public string RCustomDelimiter => Text(CustomDelimiter);

        public ListTravers ListTravers { get; set; }
    }

    public class GetCellNativeBinder : NativeRangeBinder<CellType>
    {
        /// <summary>
        /// Matches the valueType argument of the client's GetCellByReference. There, Text returns
        /// the cell as it is displayed, and any other value returns the stored value in
        /// invariant-culture form.
        /// </summary>
        public CellValueType CellValueType { get; set; }

        public string ResultWorksheetVariable { get; set; }

        public string RResultWorksheetVariable => Text(ResultWorksheetVariable);

        public bool LastCellAuto { get; set; }

        public bool FirstRowColumn { get; set; }
    }

    /// <summary>
    /// Besides the single cell it inherits, this step has Left and Right cells, each given either
    /// by reference or by row and column.
    /// </summary>
    public class ActivateCellNativeBinder : NativeCellBinder<CellType>
    {
        public string ResultCellLeft { get; set; }

        public string RResultCellLeft => Text(ResultCellLeft);

        public string ResultCellRight { get; set; }

        public string RResultCellRight => Text(ResultCellRight);

        public string ResultCellLeftRow { get; set; }

        public int RResultCellLeftRow => Number(ResultCellLeftRow);

        public string ResultCellLeftColumn { get; set; }

        public int RResultCellLeftColumn => Number(ResultCellLeftColumn);

        public string ResultCellRightRow { get; set; }

        public int RResultCellRightRow => Number(ResultCellRightRow);

        public string ResultCellRightColumn { get; set; }

        public int RResultCellRightColumn => Number(ResultCellRightColumn);
    }

    /// <summary>The variables that get the active cell or the selection's corners.</summary>
    public class GetActiveCellNativeBinder : ExcelNativeSessionBinder
    {
        public WorksheetType TypeWorksheet { get; set; }

        public string Worksheet { get; set; }

        public CellType CellTypeMode { get; set; }

        public string ResultCellReference { get; set; }

        public string RResultCellReference => Text(ResultCellReference);

        public string ResultCellRow { get; set; }

        /// <summary>
        /// Unlike NativeCellBinder, this class reads the row and column settings through Text, not
        /// Number, because each one names a variable that gets a result rather than giving a
        /// position.
        /// </summary>
        public string RResultCellRow => Text(ResultCellRow);

        public string ResultCellColumn { get; set; }

        public string RResultCellColumn => Text(ResultCellColumn);

        public string ResultCellLeft { get; set; }

        public string RResultCellLeft => Text(ResultCellLeft);

        public string ResultCellRight { get; set; }

        public string RResultCellRight => Text(ResultCellRight);

        public string ResultCellLeftRow { get; set; }

        public string RResultCellLeftRow => Text(ResultCellLeftRow);

        public string ResultCellLeftColumn { get; set; }

        public string RResultCellLeftColumn => Text(ResultCellLeftColumn);

        public string ResultCellRightRow { get; set; }

        public string RResultCellRightRow => Text(ResultCellRightRow);

        public string ResultCellRightColumn { get; set; }

        public string RResultCellRightColumn => Text(ResultCellRightColumn);
    }

    /// <summary>
    /// Names the variables that get a cell's row, column and reference. The client's GetCellRow,
    /// GetCellColumn and GetCellReference convert between the two forms.
    /// </summary>
    public class GetCellReferenceNativeBinder : NativeCellBinder<CellTypeMini>
    {
        public string ResultCellRowVariable { get; set; }

        public string ResultCellColumnVariable { get; set; }

        public string ResultCellReferenceVariable { get; set; }
    }

    /// <summary>
    /// Matches the type argument of the client's InsertCell, which shifts cells down on ShiftDown
    /// and right on any other value.
    /// </summary>
    public class InsertCellBinder : NativeCellBinder<CellTypeMini>
    {
        public InsertCellType InsertCellType { get; set; }
    }

    /// <summary>
    /// Matches the type argument of the client's DeleteCell, which shifts cells up on ShiftUp and
    /// left on any other value.
    /// </summary>
    public class DeleteCellBinder : NativeCellBinder<CellTypeMini>
    {
        public DeleteContentType DeleteContentType { get; set; }

        public DeleteCellType DeleteCellType { get; set; }
    }

    /// <summary>
    /// Matches the arguments of the client's SerachCellValue. All searches every worksheet, Text
    /// searches the worksheet that WorkbookSheet names, and any other value searches the active
    /// one. The result has one row per matching cell: its reference, its text and its worksheet
    /// name.
    /// </summary>
    public class SearchCellValueBinder : ExcelNativeSessionBinder
    {
        public SearchWorkSheetType SearchWorkSheetType { get; set; }

        public string WorkbookSheet { get; set; }

        public string RWorkbookSheet => Text(WorkbookSheet);

        public string SearchText { get; set; }

        public string RSearchText => Text(SearchText);

        public string Dataset { get; set; }

        public string RDataset => Text(Dataset);
    }

    /// <summary>
    /// In the client's AddHyperlink, the cell's value becomes TextDisplay, or the URL itself when
    /// the display text is empty.
    /// </summary>
    public class AddHyperlinkBinder : NativeCellBinder<CellTypeMini>
    {
        public string URL { get; set; }

        public string RURL => Text(URL);

        public string TextDisplay { get; set; }

        public string RTextDisplay => Text(TextDisplay);

        public string TextTooltipDisplay { get; set; }
    }
}
