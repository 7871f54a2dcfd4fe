/*
 * Error codes the Excel steps raise through ActivityException. The members have no explicit
 * values, so each code's number is its position, counting from Uknown at 0. Inserting or
 * reordering members renumbers every later code.
 */
namespace BelveNex.Plugins.Excel.Actions
{
    /// <summary>The error codes of the Excel activities.</summary>
    public enum ExcelError
    {
        Uknown,
        GenericException,
        ExcelNotInstalled,
        FileNotFound,
        ExceptionFileNotFound,
        UnableToOpenFile,
        FileExists,
        Fileexists,
        UnableToCreateExistingFile,
        UnableToCreateFile,
        CantSaveWorkbookCheckOverwrite,
        FileModifiedByUser,
        OpenWorkbookFailed,
        CreateWorkbookFailed,
        ExceptionConnectWorkbook,
        ExceptionCreateWorkbook,
        CellWriteException,
        ExportExcelFail,
        ActivityGetDatasetValuePosition,
        InvalidWorksheetforCsv
    }
}
