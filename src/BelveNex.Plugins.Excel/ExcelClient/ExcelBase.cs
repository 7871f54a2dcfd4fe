namespace BelveNex.Plugins.Excel.ExcelClient
{
    using BelveNex.Plugins.Excel.Actions;

    /// <summary>A workbook driven through Excel's automation model.</summary>
    public abstract class ExcelBase
    {
        protected ExcelBase(ExcelConstructs server)
        {
            Server = server;
        }

        public ExcelConstructs Server { get; }

        public abstract void OpenWorkBook();

        public abstract void CreateWorkBook();

        public abstract void CloseWorkBook(ExcelClosingConstructs closing);
    }
}
