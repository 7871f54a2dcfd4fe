/*
 * Inserts a new sheet into the Excel workbook, with its kind set by binder.SheetType: worksheet,
 * chart, macro sheet, dialog sheet, or a sheet built from the template in RWorkbookTemplate. Each
 * kind goes to its own ExcelBase method with the name RWorkbookSheet and a flag that is true when
 * InsertWorksheetType.Before is chosen and false otherwise. The workbook comes from a client
 * connection that is closed at the end, or from the named session.
 */
namespace BelveNex.Plugins.Excel.Runtime.Activities.Excel
{
    using BelveNex.Plugins.Excel.Actions;
    using BelveNex.Plugins.Excel.Activities.Excel;
    using BelveNex.Plugins.Excel.Binders.Excel;
    using BelveNex.Plugins.Runtime;
    using BelveNex.Resources.Plugins.Excel;

    [ActivityRuntime(Executes = typeof(AddWorksheetActivity))]
    public class AddWorksheetRuntime : ExcelRuntime
    {
        protected override void ExecuteStep(ExecuteArgs args)
        {
            var client = args.SessionName;
            var binder = (AddWorksheetBinder)args.Binder;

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

            // Add Worksheet
            if (binder.SheetType == SheetType.WorksheetTypeWorksheet)
            {
                // Only the worksheet and chart branches write a log entry; the macro, dialog and
                // specific branches add their sheet without one.
                this.Log(R.ActivityAddworksheet, binder.RWorkbookSheet);

                // Any Type value other than Before passes false.
                if (binder.Type == InsertWorksheetType.Before)
                {
                    excel.AddWorksheet(binder.RWorkbookSheet, true);
                }
                else
                {
                    excel.AddWorksheet(binder.RWorkbookSheet, false);
                }
            }

            // Add Chart
            if (binder.SheetType == SheetType.WorksheetTypeChart)
            {
                this.Log(R.ActivityAddchart, binder.RWorkbookSheet);

                if (binder.Type == InsertWorksheetType.Before)
                {
                    excel.AddWorksheetChart(binder.RWorkbookSheet, true);
                }
                else
                {
                    excel.AddWorksheetChart(binder.RWorkbookSheet, false);
                }
            }

            // Add Macro
            if (binder.SheetType == SheetType.WorksheetTypeMacroSheet)
            {
                // The five SheetType checks are separate if statements, but each tests a different
                // value, so at most one branch adds a sheet and an unmatched value adds none.
                if (binder.Type == InsertWorksheetType.Before)
                {
                    excel.AddWorksheetMacro(binder.RWorkbookSheet, true);
                }
                else
                {
                    excel.AddWorksheetMacro(binder.RWorkbookSheet, false);
                }
            }

            // Add Dialog
            if (binder.SheetType == SheetType.WorksheetTypeDialogSheet)
            {
                if (binder.Type == InsertWorksheetType.Before)
                {
                    excel.AddWorksheetDialog(binder.RWorkbookSheet, true);
                }
                else
                {
                    excel.AddWorksheetDialog(binder.RWorkbookSheet, false);
                }
            }

            // Add Specific
            if (binder.SheetType == SheetType.WorksheetTypeSpecific)
            {
                if (binder.Type == InsertWorksheetType.Before)
                {
                    // The specific kind is the only one that also passes a template,
                    // RWorkbookTemplate, ahead of the sheet name.
                    excel.AddWorksheetSpecific(binder.RWorkbookTemplate, binder.RWorkbookSheet, true);
                }
                else
                {
                    excel.AddWorksheetSpecific(binder.RWorkbookTemplate, binder.RWorkbookSheet, false);
                }
            }

            // PumpMessages runs once after whichever branch ran, even when none matched, and
            // before the client workbook is closed.
            PumpMessages();

            if (binder.ResourceTypeConnection == ResourceTypeConnection.Client)
            {
                CloseExcelClientBase(excel, binder);
            }

            Progress = 90;
        }
    }
}
