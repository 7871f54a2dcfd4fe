namespace BelveNex.Plugins.Excel.Activities.Excel
{
    using BelveNex.Plugins.Excel.Binders.Excel;

    public class ConnectWorkbookActivity : Activity<ConnectWorkbookBinder>
    {
    }

    public class OpenWorkbookActivity : Activity<OpenWorkbookBinder>
    {
    }

    public class CreateWorkbookActivity : Activity<CreateWorkbookBinder>
    {
    }

    public class CloseWorkbookActivity : Activity<CloseWorkbookBinder>
    {
    }
}
