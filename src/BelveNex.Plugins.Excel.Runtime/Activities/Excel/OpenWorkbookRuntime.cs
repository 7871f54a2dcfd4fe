/*
 * Opens an existing workbook and registers it as a session for later activities. Here a missing
 * file throws ActivityException directly rather than through Muffle. GetExcelServer builds the
 * ExcelConstructs from the binder and GetExcelBase opens the workbook. AddSession then stores the
 * client under the name read from the event parameters.
 */
using BelveNex.Plugins;
using BelveNex.Plugins.Excel.Actions;
using BelveNex.Plugins.Excel.ExcelClient;
using BelveNex.Plugins.Runtime;
using BelveNex.Resources.Plugins.Excel;
using System;
using System.IO;
using BelveNex.Plugins.Excel.Binders.Excel;

namespace BelveNex.Plugins.Excel.Runtime.Activities.Excel
{
    [ActivityRuntime(Executes = typeof(BelveNex.Plugins.Excel.Activities.Excel.OpenWorkbookActivity))]
    public class OpenWorkbookRuntime : BelveNex.Plugins.Excel.Runtime.ExcelRuntime
    {
        protected override void ExecuteStep(ExecuteArgs args)
        {
            AmlParam parameters = ((RuntimeEventArgs)args).Parameters;
            OpenWorkbookBinder binder = (OpenWorkbookBinder)args.Binder;
            ExcelAction.CheckForExcelInstallation();
            string workbook = binder.RWorkbook;
            // The existence check runs before the session name is read or any client is built, so
            // a missing file registers nothing.
            if (!File.Exists(workbook))
            {
                throw new ActivityException(ExcelError.FileNotFound, R.FileNotFind);
            }

            string sessionName = base.GetSessionName(parameters);
            ExcelConstructs server = this.GetExcelServer(args);
            base.Log(R.ActivityOpeningWorkbook, server.Workbook);
            base.Progress = 30;
            ExcelBase excelBase = this.GetExcelBase(server);
            base.Progress = 60;
            base.AddSession(sessionName, excelBase, false);
            base.Progress = 90;
            
        }
    }
}
