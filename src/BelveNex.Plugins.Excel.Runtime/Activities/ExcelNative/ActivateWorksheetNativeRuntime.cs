/*
 * Activates one worksheet in an Excel client. A local connection builds its own client from the
 * binder; any other connection reuses the client stored under the step's session name. The
 * binder's column choice decides whether the sheet is found by index or by name. Only a client
 * created here for a local connection is closed afterwards; a session client stays open for later
 * steps.
 */
namespace BelveNex.Plugins.Excel.Runtime.Activities.ExcelNative
{
    using BelveNex.Plugins.Excel.Actions;
    using BelveNex.Plugins.Excel.Activities.ExcelNative;
    using BelveNex.Plugins.Excel.Binders.ExcelNative;
    using BelveNex.Plugins.Excel.ExcelClient;
    using BelveNex.Plugins.Runtime;
    using BelveNex.Resources.Plugins.Excel;

    [ActivityRuntime(Executes = typeof(ActivateWorksheetNativeActivity))]
    public class ActivateWorksheetNativeRuntime : ExcelNativeRuntime
    {
        protected override void ExecuteStep(ExecuteArgs args)
        {
            var sessionName = args.SessionName;
            var binder = (ActivateWorksheetNativeBinder)args.Binder;

            ExcelNativeClient excel = null;

            if (binder.ResourceTypeConnection == ResourceTypeConnection.Local)
            {
                excel = GetExcelBaseClient(binder);
            }
            else
            {
                excel = GetSession(sessionName) as ExcelNativeClient;
            }

            Progress = 60;

            // Index mode reads RWorksheetIndex; every other Columns value is treated as a name
            // lookup using RWorksheet.
            if (binder.Columns == ListItemColumns.Index)
            {
                var worksheet = binder.RWorksheetIndex;
                Log(R.ActivityActivatworksheetIndex, worksheet);
                excel.ActivateWorksheetByIndex(worksheet);
            }
            else
            {
                var worksheet = binder.RWorksheet;
                Log(R.ActivityActivateworksheetName, worksheet);
                excel.ActivateWorksheetByName(worksheet);
            }

            // A session client is left open because later activities may still use the same
            // session.
            if (binder.ResourceTypeConnection == ResourceTypeConnection.Local)
            {
                CloseExcelClientBase(excel, binder);
            }

            Progress = 90;
        }
    }
}
