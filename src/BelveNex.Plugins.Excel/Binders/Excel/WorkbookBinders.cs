namespace BelveNex.Plugins.Excel.Binders.Excel
{
    using BelveNex.Plugins.Excel.Actions;

    /// <summary>The workbook to open or create.</summary>
    public class ConnectWorkbookBinder : ActivityBinder
    {
        public Connection ConnectionType { get; set; }

        public string Workbook { get; set; }

        public string RWorkbook => Text(Workbook);

        public bool Invisible { get; set; }

        public string OpenPassword { get; set; }

        public string ModifyPassword { get; set; }

        public string WorkbookTemplate { get; set; }

        public bool WorkbookExist { get; set; }
    }

    public class OpenWorkbookBinder : ConnectWorkbookBinder
    {
    }

    public class CreateWorkbookBinder : ConnectWorkbookBinder
    {
    }

    /// <summary>How the session's workbook is closed.</summary>
    public class CloseWorkbookBinder : ActivityBinder
    {
        public ExcelEndSessionSave ExcelEndSessionSave { get; set; }

        public string SaveFile { get; set; }

        public bool WorkbookExistOverwrite { get; set; }
    }

    /// <summary>
    /// A step that works on the session's workbook, or opens its own (ResourceTypeConnection)
    /// from the workbook settings and closes it at its end as ExcelEndSessionSave says.
    /// </summary>
    public class SessionBinder : ConnectWorkbookBinder
    {
        public ResourceTypeConnection ResourceTypeConnection { get; set; }

        public ExcelEndSessionSave ExcelEndSessionSave { get; set; }

        public string SaveFile { get; set; }

        public bool WorkbookExistOverwrite { get; set; }
    }
}
