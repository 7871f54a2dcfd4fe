/*
 * Settings for ExcelNative steps on whole rows or columns, and for encrypting or decrypting the
 * session's workbook. NativeRowColumnBinder holds the shared worksheet choice, start index and
 * count, and its subclasses each add one option.
 */
namespace BelveNex.Plugins.Excel.Binders.ExcelNative
{
    using BelveNex.Plugins.Excel.Actions;
    using BelveNex.Plugins.Helpers;

    /// <summary>TotalCount rows or columns from StartIndex (a column as letters or a number).</summary>
    public class NativeRowColumnBinder : ExcelNativeSessionBinder
    {
        public WorksheetType TypeWorksheet { get; set; }

        public string Worksheet { get; set; }

        public RowColumnType RowColumnType { get; set; }

        public string StartIndex { get; set; }

        /// <summary>
        /// CellReference.ColumnNumber makes the start an int, which the client's row and column
        /// methods take as their first index.
        /// </summary>
        public int RStartIndex => CellReference.ColumnNumber(Text(StartIndex));

        public string TotalCount { get; set; }

        public int RTotalCount => Number(TotalCount);
    }

    public class InsertRowColumnBinder : NativeRowColumnBinder
    {
    }

    public class DeleteRowColumnBinder : NativeRowColumnBinder
    {
        public DeleteContentType DeleteContentType { get; set; }
    }

    public class AutoFitRowColumnBinder : NativeRowColumnBinder
    {
    }

    public class EncryptBinder : ExcelNativeSessionBinder
    {
        public EncryptionType EncryptionType { get; set; }

        public string EncryptionPassword { get; set; }

        public bool OldOffice { get; set; }

        /// <summary>
        /// The client's Encryption appends this number to "AES" to pick the algorithm. For example,
        /// 256 selects AES256, and a length with no such algorithm fails there.
        /// </summary>
        public string KeyLength { get; set; }

        public int RKeyLength => Number(KeyLength);
    }

    public class DecryptBinder : ExcelNativeSessionBinder
    {
    }
}
