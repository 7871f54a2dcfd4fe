namespace BelveNex.Plugins.Excel.Activities.ExcelNative
{
    using BelveNex.Plugins.Excel.Binders.ExcelNative;

    public class ConnectWorkbookNativeActivity : Activity<ConnectWorkbookNativeBinder>
    {
    }

    public class CloseWorkbookNativeActivity : Activity<CloseWorkbookNativeBinder>
    {
    }
}
