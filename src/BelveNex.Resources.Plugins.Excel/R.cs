/*
 * Message and log text for the Excel plugin, as composite format strings whose numbered
 * placeholders callers fill by position. Placeholder order does not always follow reading order,
 * so the numbers, not where they appear, set the order in which a caller must pass its arguments.
 * These are const fields, so their values are copied into every assembly that uses them when that
 * assembly is compiled. A changed text reaches other assemblies only after they are rebuilt.
 */
namespace BelveNex.Resources.Plugins.Excel
{
    /// <summary>The plugin's messages and log formats; the _f ones take format arguments.</summary>
    public static class R
    {
        /// <summary>
        /// ExcelAction passes the caught exception's message as {0}.
        /// </summary>
        public const string ExcelNotInstalled_f = "Excel is not installed or can't be started: {0}";
        /// <summary>
        /// The entries down to FileismodifiedbyUser are plain text, except FileExist_f, which names
        /// the file in {0}.
        /// </summary>
        public const string FileNotFind = "The workbook file was not found.";
        public const string FileExist = "The file already exists.";
        public const string FileExist_f = "The file \"{0}\" already exists.";
        public const string FileismodifiedbyUser = "The workbook was modified by the user.";

        public const string ActivityOpeningWorkbook = "Opening workbook {0}";
        public const string ActivityXreatingWorkbook = "Creating workbook {0}";
        public const string ActivityClosingWorkbook = "Closing workbook {0}";
        /// <summary>
        /// The cell reference is {1} and the value is {0}, so callers pass the value first. For
        /// example, "5" and "C12" give: Setting cell C12 to "5".
        /// </summary>
        public const string ActivitySetCellReference = "Setting cell {1} to \"{0}\"";
        public const string ActivitySetCellReferenceCleareContents = "Clearing the contents of cell {0}";
        /// <summary>
        /// The value comes first again here, with the row and column following as {1} and {2}.
        /// </summary>
        public const string ActivitySetCellPosition = "Setting the cell at row {1}, column {2} to \"{0}\"";
        public const string ActivitySetCellPositionClearContetns = "Clearing the contents of the cell at row {0}, column {1}";
        public const string ActivityDatasetTocellReference = "Writing dataset {0} into cells";
        public const string ActivitySetCellList = "Writing the list \"{0}\" from cell {1}";
        public const string ListwritePosition = "Writing the list \"{0}\" from row {1}, column {2}";
        public const string ActivitygetCellReference = "Reading cell {0} into variable {1}";
        public const string ActivityGetCellPosition = "Reading the cell at row {0}, column {1} into variable {2}";
        public const string ActivityCellToDatasetReference = "Reading cells into dataset {0}";
        public const string ActivityActivatCellReference = "Activating cell {0}";
        public const string ActivityActivatCellPosition = "Activating the cell at row {0}, column {1}";
        /// <summary>
        /// The two corners are joined with a colon into an A1-style range, such as B2:D5.
        /// </summary>
        public const string ActivityActivatRangeReference = "Selecting the range {0}:{1}";
        public const string ActivityActivatRangePosition = "Selecting the range from row {0}, column {1} to row {2}, column {3}";
        public const string ActivityGetActivatCellReference = "Reading the active cell into variable {0}";
        public const string ActivityGetActivatCellPosition = "Reading the active cell's row and column into variables {0} and {1}";
        public const string ActivityGetActivatRangeReference = "Reading the selection's corners into variables {0} and {1}";
        /// <summary>
        /// The four variable names appear in the order the caller supplies them.
        /// </summary>
        public const string ActivityGetActivatRangePosition = "Reading the selection's corner rows and columns into variables {0}, {1}, {2} and {3}";
        public const string ActivityInsetcell = "Inserting a cell at {0}";
        public const string ActivityInsetcellPosition = "Inserting a cell at row {0}, column {1}";
        public const string ActivitySearchAll = "Searching all worksheets for \"{0}\"";
        public const string ActivitySearchActive = "Searching the active worksheet for \"{0}\"";
        /// <summary>
        /// The search text is {0} and the worksheet is {1}.
        /// </summary>
        public const string ActivitySearchText = "Searching worksheet {1} for \"{0}\"";
        public const string ActivityAddHyperlink = "Adding the hyperlink {0}";
        /// <summary>
        /// The row and column insert and delete messages take the count first and the starting row
        /// or column second.
        /// </summary>
        public const string ActivityInsertRow = "Inserting {0} rows at row {1}";
        public const string ActivityInsertColumn = "Inserting {0} columns at column {1}";
        public const string ActivityDeleteRow = "Deleting {0} rows from row {1}";
        public const string ActivityDeleteColumn = "Deleting {0} columns from column {1}";
        public const string ActivityEncrypt = "Encrypting the workbook";
        public const string ActivityDecrypt = "Decrypting the workbook";
        public const string ActivityAddworksheet = "Adding the worksheet {0}";
        public const string ActivityActivatworksheetIndex = "Activating worksheet number {0}";
        public const string ActivityActivateworksheetName = "Activating the worksheet {0}";
        public const string ActivityActiveworksheetName = "Reading the active worksheet's name into variable {0}";
        public const string ActivityActiveworksheetIndex = "Reading the active worksheet's number into variable {0}";
        public const string ActivityListworksheet = "Listing the worksheets into dataset {0}";
        /// <summary>
        /// {0} is the worksheet being copied and {1} is the name of the copy.
        /// </summary>
        public const string ActivityCopyworksheet = "Copying the worksheet {0} as {1}";
        public const string ActivityRenameworksheet = "Renaming the worksheet {0} to {1}";
        public const string ActivityRemoveworksheet = "Removing the worksheet {0}";
        public const string ActivityHideworksheet = "Hiding the worksheet {0}";
        public const string ActivityUnHideworksheet = "Showing the worksheet {0}";
        public const string ActivityAddchart = "Adding the chart sheet {0}";
        public const string ActivityActivatmacro = "Running the macro {0}";
    }
}
