/*
 * Option sets for the Excel steps' settings. Several members are declared as aliases of an earlier
 * member, so they share its underlying value and compare equal to it. Parsing an alias name yields
 * that shared value, while turning such a value back into text may give any one of its names.
 */
namespace BelveNex.Plugins.Excel.Actions
{
    /// <summary>Where a step's workbook comes from: the session, or one the step opens itself.</summary>
    public enum ResourceTypeConnection
    {
        Session,
        Local,
        /// <summary>
        /// ExcelClient through ExcelObject all equal Local (1), so this enum has only two distinct
        /// values: Session (0) and Local.
        /// </summary>
        ExcelClient = Local,
        Base = Local,
        Client = Local,
        NonShared = Local,
        ExcelObject = Local
    }

    public enum Connection
    {
        OpenExisting,
        /// <summary>
        /// Open equals OpenExisting (0) and Create equals CreateNew (1).
        /// </summary>
        Open = OpenExisting,
        CreateNew,
        Create = CreateNew
    }

    /// <summary>How a workbook is closed: without saving, or saved (to SaveFile when given, else in place).</summary>
    public enum ExcelEndSessionSave
    {
        DontSave,
        SaveChanges,
        /// <summary>
        /// SaveAs and Save both equal SaveChanges (1), so the name chosen makes no difference to
        /// the stored value.
        /// </summary>
        SaveAs = SaveChanges,
        Save = SaveChanges
    }

    public enum WorksheetType
    {
        ActiveWorksheet,
        SpecificWorksheet,
        Specific = SpecificWorksheet,
        MacroFormula = SpecificWorksheet,
        Temp = SpecificWorksheet
    }

    public enum CellType
    {
        Reference,
        Position,
        ReferenceRange,
        Reference_Range = ReferenceRange,
        ReferenceDataset = ReferenceRange,
        /// <summary>
        /// An alias does not move the implicit numbering on, so ReferenceRange and its two aliases
        /// are 2 and PositionRange is 3.
        /// </summary>
        PositionRange,
        Position_Range = PositionRange,
        PositionDataset = PositionRange
    }

    public enum CellTypeMini
    {
        Reference,
        Position
    }

    public enum SetterType
    {
        Value,
        Dataset,
        List,
        /// <summary>
        /// DelimitedList equals List (2).
        /// </summary>
        DelimitedList = List
    }

    public enum DelimiterType
    {
        Comma,
        Semicolon,
        Tab,
        Custom
    }

    /// <summary>The way a list is written from its start cell: along the row, or down the column.</summary>
    public enum ListTravers
    {
        /// <summary>
        /// Row moves to the next column after each item, and Column moves to the next row, as
        /// ListText.Write does.
        /// </summary>
        Row,
        Column
    }

    public enum DeleteCellType
    {
        ShiftLeft,
        ShiftUp
    }

    public enum InsertCellType
    {
        ShiftRight,
        ShiftDown
    }

    public enum DeleteContentType
    {
        Delete,
        Content
    }

    public enum RowColumnType
    {
        Row,
        Column
    }

    public enum CellValueType
    {
        Value,
        Text
    }

    public enum SearchWorkSheetType
    {
        All,
        Active,
        Text
    }

    public enum CopyWorkSheetType
    {
        SameWorkbook,
        OtherWorkbook
    }

    public enum MoveWorkSheetType
    {
        tostart,
        toend,
        toposition
    }

    public enum HideUnHideAction
    {
        Hide,
        Unhide
    }

    public enum EncryptionType
    {
        Standard,
        Agile
    }

    public enum ListItemColumns
    {
        Name,
        Index
    }

    public enum SheetNativeType
    {
        AddWorksheet,
        AddWorksheetTemplate
    }

    public enum InsertWorksheetType
    {
        Before,
        After
    }

    public enum SheetType
    {
        WorksheetTypeWorksheet,
        WorksheetTypeChart,
        WorksheetTypeMacroSheet,
        WorksheetTypeDialogSheet,
        WorksheetTypeSpecific
    }
}
