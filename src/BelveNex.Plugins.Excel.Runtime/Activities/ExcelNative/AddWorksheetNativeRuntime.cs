namespace BelveNex.Plugins.Excel.Runtime.Activities.ExcelNative
{
    using System.IO;
    using BelveNex.Plugins.Excel.Actions;
    using BelveNex.Plugins.Excel.Activities.ExcelNative;
    using BelveNex.Plugins.Excel.Binders.ExcelNative;
    using BelveNex.Plugins.Excel.ExcelClient;
    using BelveNex.Plugins.Runtime;

    /// <summary>
    /// Runtime for AddWorksheetNativeActivity. It adds a blank sheet or one based on a template,
    /// placed before or after according to binder.Type.
    /// </summary>
    [ActivityRuntime(Executes = typeof(AddWorksheetNativeActivity))]
    public class AddWorksheetNativeRuntime : ExcelNativeRuntime
    {
        protected override void ExecuteStep(ExecuteArgs args)
        {
            var sessionName = args.SessionName;
            var binder = (AddWorksheetNativeBinder)args.Binder;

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

            var formatFile = Path.GetExtension(excel.Construct.Workbook);
            // The extension check ignores case, so "Data.CSV" is refused too. A local workbook is
            // closed before throwing because the normal close at the end is not reached.
            if (formatFile.Equals(".csv", System.StringComparison.InvariantCultureIgnoreCase))
            {
                if (binder.ResourceTypeConnection == ResourceTypeConnection.Local) excel.CloseWorkBook(new ExcelClosingConstructs());
                throw new ActivityException(ExcelError.InvalidWorksheetforCsv, $"Adding worksheet for file \"{excel.Construct.Workbook}\" not allowed.");
            }


            if (binder.SheetType == SheetNativeType.AddWorksheet)
            {
                Log(Resources.Plugins.Excel.R.ActivityAddworksheet, binder.RWorkbookSheet);
                // The flag is true for After and false for any other InsertWorksheetType.
                if (binder.Type == InsertWorksheetType.After)
                {
                    excel.AddWorksheet(binder.RWorkbookSheet, true);
                }
                else
                {
                    excel.AddWorksheet(binder.RWorkbookSheet, false);
                }
            }

            // SheetType selects at most one of the two add paths; any other value adds nothing.
            if (binder.SheetType == SheetNativeType.AddWorksheetTemplate)
            {
                if (binder.Type == InsertWorksheetType.After)
                {
                    excel.AddWorksheetSpecific(binder.RWorkbookSheet, binder.RWorkbookTemplate, true);
                }
                else
                {
                    excel.AddWorksheetSpecific(binder.RWorkbookSheet, binder.RWorkbookTemplate, false);
                }
            }

            PumpMessages();

            if (binder.ResourceTypeConnection == ResourceTypeConnection.Local)
            {
                CloseExcelClientBase(excel, binder);
            }

            Progress = 90;
        }
    }
}
