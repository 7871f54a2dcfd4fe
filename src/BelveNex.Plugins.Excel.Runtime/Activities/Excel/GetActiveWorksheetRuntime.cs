/*
 * Writes the name of the active worksheet, its index, or both, into workflow variables, using
 * either a client workbook opened and closed in the step or an existing named session.
 */
using BelveNex.Plugins.Excel.Actions;
using BelveNex.Plugins.Excel.Activities.Excel;
using BelveNex.Plugins.Excel.Binders.Excel;
using BelveNex.Plugins.Runtime;
using BelveNex.Resources.Plugins.Excel;

namespace BelveNex.Plugins.Excel.Runtime.Activities.Excel
{
    [ActivityRuntime(Executes = typeof(GetActiveWorksheetActivity))]
    public class GetActiveWorksheetRuntime : ExcelRuntime
    {
        protected override void ExecuteStep(ExecuteArgs args)
        {
            var binder = (GetActiveWorksheetBinder)args.Binder;

            ExcelAction.CheckForExcelInstallation();

            var client = args.SessionName;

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

            // SetWorksheetVariable and SetIndexVariable are tested independently, so the step can
            // fill the name, the index, both or neither; with neither set it still connects and,
            // in client mode, closes.
            if (binder.SetWorksheetVariable)
            {
                var variable = binder.RResultWorksheet;

                this.Log(R.ActivityActiveworksheetName, variable);
                // Here each variable is validated after the workbook is opened and the log entry
                // is written, unlike GetActiveCellRuntime, which validates before connecting.
                ValidateVariable(variable);

                UpdateVariable(variable, excel.GetActiveWorksheetName());
            }
            if (binder.SetIndexVariable)
            {
                var variable = binder.RResultIndex;

                this.Log(R.ActivityActiveworksheetIndex, variable);
                ValidateVariable(variable);

                UpdateVariable(variable, excel.GetActiveWorksheetIndex());
            }

            if (binder.ResourceTypeConnection == ResourceTypeConnection.Client)
            {
                CloseExcelClientBase(excel, binder);
            }

            Progress = 90;
        }
    }
}
