/*
 * Creates a new workbook for the run and registers it as a session. The session name comes from
 * the event parameters and the ExcelConstructs from GetExcelServerCreate. The client comes from
 * GetExcelBaseCreate, which wraps creation failures as CreateWorkbookFailed. AddSession then
 * stores the client under that name, with progress stepping through 30, 60 and 90.
 */
using BelveNex.Plugins;
using BelveNex.Plugins.Excel.Actions;
using BelveNex.Plugins.Excel.ExcelClient;
using BelveNex.Plugins.Runtime;
using BelveNex.Resources.Plugins.Excel;
using System;
using BelveNex.Plugins.Excel.Binders.Excel;

namespace BelveNex.Plugins.Excel.Runtime.Activities.Excel
{
    [ActivityRuntime(Executes = typeof(BelveNex.Plugins.Excel.Activities.Excel.CreateWorkbookActivity))]
    public class CreateWorkbookRuntime : BelveNex.Plugins.Excel.Runtime.ExcelRuntime
    {
        protected override void ExecuteStep(ExecuteArgs args)
        {
            AmlParam parameters = ((RuntimeEventArgs)args).Parameters;
            CreateWorkbookBinder binder = (CreateWorkbookBinder)args.Binder;
            ExcelAction.CheckForExcelInstallation();
            string sessionName = base.GetSessionName(parameters);
            ExcelConstructs server = this.GetExcelServerCreate(args);
            base.Log(R.ActivityXreatingWorkbook, server.Workbook);
            base.Progress = 30;
            ExcelBase excelBase = this.GetExcelBaseCreate(server);
            base.Progress = 60;
            base.AddSession(sessionName, excelBase, false);
            base.Progress = 90;
            
        }
    }
}
