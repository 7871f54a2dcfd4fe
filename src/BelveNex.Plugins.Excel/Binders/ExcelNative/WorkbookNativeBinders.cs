namespace BelveNex.Plugins.Excel.Binders.ExcelNative
{
    using BelveNex.Plugins.Excel.Binders.Excel;

    /// <summary>The .xlsx or .csv workbook to open or create; a template may have a password.</summary>
    public class ConnectWorkbookNativeBinder : ConnectWorkbookBinder
    {
        public string TemplatePassword { get; set; }
    }

    public class CloseWorkbookNativeBinder : CloseWorkbookBinder
    {
    }

    /// <summary>A native step on the session's workbook, or on one it opens itself.</summary>
    public class ExcelNativeSessionBinder : SessionBinder
    {
        public string TemplatePassword { get; set; }
    }
}
