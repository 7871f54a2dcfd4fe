namespace BelveNex.Plugins.Excel.ExcelClient
{
    using BelveNex.Plugins.Excel.Actions;
    using BelveNex.Plugins.OpenXmlExcel;
    using OfficeOpenXml;

    /// <summary>Works on .xlsx and .csv workbook files itself, with no Excel.</summary>
    public class ExcelNativeClient
    {
        private ExcelPackage package;

        public ExcelNativeClient(ExcelConstructs construct)
        {
            Construct = construct;
        }

        public ExcelConstructs Construct { get; }

        public void OpenWorkBook()
        {
            package = WorkbookFile.Load(Construct.Workbook, Construct.OpenPassword);
        }

        /// <summary>A new workbook, from the template when one is given; it is written when closed with saving.</summary>
        public void CreateWorkBook()
        {
            if (string.IsNullOrEmpty(Construct.WorkookTemplet))
            {
                package = WorkbookFile.New(Construct.Workbook);
                return;
            }
            package = WorkbookFile.Load(Construct.WorkookTemplet, Construct.TemplatePassword);
            package.Encryption.IsEncrypted = false;
        }

        public void CloseWorkBook(ExcelClosingConstructs closing)
        {
            if (closing.ExcelEndSessionSave == ExcelEndSessionSave.Save)
            {
                WorkbookFile.Save(package, string.IsNullOrEmpty(closing.SaveFile) ? Construct.Workbook : closing.SaveFile);
            }
            package.Dispose();
        }
    }
}
