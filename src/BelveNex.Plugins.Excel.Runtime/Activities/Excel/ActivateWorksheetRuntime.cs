/*
 * Activates a worksheet in the Excel workbook, by index or by name as the binder chooses, using
 * either a client workbook opened and closed within the step or an existing named session.
 */
using BelveNex.Plugins.Excel.Actions;
using BelveNex.Plugins.Excel.Activities.Excel;
using BelveNex.Plugins.Excel.Binders.Excel;
using BelveNex.Plugins.Runtime;
using BelveNex.Resources.Plugins.Excel;

namespace BelveNex.Plugins.Excel.Runtime.Activities.Excel
{
    [ActivityRuntime(Executes = typeof(ActivateWorksheetActivity))]
    public class ActivateWorksheetRuntime : ExcelRuntime
    {
        protected override void ExecuteStep(ExecuteArgs args)
        {
            var client = args.SessionName;
            var binder = (ActivateWorksheetBinder)args.Binder;

            ExcelAction.CheckForExcelInstallation();

            ExcelBase excel = null;
            if (binder.ResourceTypeConnection == ResourceTypeConnection.Client)
            {
                excel = GetExcelBaseClient(binder);
            }
            else
            {
                excel = this.GetSession(client) as ExcelBase;
            }

            Progress = 60;

            // Activate Worksheet By Index
            if (binder.Columns == ListItemColumns.Index)
            {
                // Only ListItemColumns.Index selects the index path; every other Columns value
                // falls through to activation by name.
                var value = binder.RWorksheetIndex;

                this.Log(R.ActivityActivatworksheetIndex, value);

                excel.ActivateWorksheetByIndex(value);
            }
            // Activate Worksheet By Name
            else
            {
                var value = binder.RWorksheet;

                this.Log(R.ActivityActivateworksheetName, value);

                excel.ActivateWorksheetByName(value);
            }

            // The close comes only in client mode and after the activation, so a session workbook
            // keeps the newly active sheet for later steps.
            if (binder.ResourceTypeConnection == ResourceTypeConnection.Client)
            {
                CloseExcelClientBase(excel, binder);
            }

            Progress = 90;
        }
    }
}
