namespace BelveNex.Plugins.Excel.ExcelClient
{
    using System;
    using System.IO;
    using BelveNex.Plugins.Excel.Actions;
    using Microsoft.Office.Interop.Excel;

    /// <summary>Drives Microsoft Excel through its automation model (Microsoft.Office.Interop.Excel).</summary>
    public class ExcelClient : ExcelBase
    {
        private Application application;
        private Workbook workbook;

        public ExcelClient(ExcelConstructs server) : base(server)
        {
        }

        public override void OpenWorkBook()
        {
            StartExcel();
            workbook = application.Workbooks.Open(Path.GetFullPath(Server.Workbook), Password: Optional(Server.OpenPassword), WriteResPassword: Optional(Server.ModifyPassword));
        }

        /// <summary>A new workbook, from the template when one is given, saved at once under its name.</summary>
        public override void CreateWorkBook()
        {
            StartExcel();
            workbook = application.Workbooks.Add(string.IsNullOrEmpty(Server.WorkookTemplet) ? Type.Missing : Path.GetFullPath(Server.WorkookTemplet));
            workbook.SaveAs(Path.GetFullPath(Server.Workbook));
        }

        public override void CloseWorkBook(ExcelClosingConstructs closing)
        {
            if (closing.ExcelEndSessionSave == ExcelEndSessionSave.SaveChanges)
            {
                if (string.IsNullOrEmpty(closing.SaveFile))
                {
                    workbook.Save();
                }
                else
                {
                    workbook.SaveAs(Path.GetFullPath(closing.SaveFile));
                }
            }
            workbook.Close(false);
            application.Quit();
        }

        private void StartExcel()
        {
            application = new Application { Visible = Server.Isvisible, DisplayAlerts = false };
        }

        private static object Optional(string value)
        {
            return string.IsNullOrEmpty(value) ? Type.Missing : (object)value;
        }
    }
}
