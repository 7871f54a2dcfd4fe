/*
 * Closes the workbook held by a named session and then drops that session. The close options are
 * collected in an ExcelClosingConstructs: the workbook, the end-session save choice and, only when
 * saving, the target path and overwrite flag. Before closing, saving to a file that already exists
 * with overwrite off raises a file-exists error through Muffle. Any failure while closing or
 * removing the session is rethrown as a generic activity error.
 */
namespace BelveNex.Plugins.Excel.Runtime.Activities.ExcelNative
{
    using System;
    using BelveNex.Plugins.Excel.Actions;
    using BelveNex.Plugins.Excel.Activities.ExcelNative;
    using BelveNex.Plugins.Excel.Binders.ExcelNative;
    using BelveNex.Plugins.Excel.ExcelClient;
    using BelveNex.Plugins.Runtime;
    using BelveNex.Resources.Plugins.Excel;

    [ActivityRuntime(Executes = typeof(CloseWorkbookNativeActivity))]
    public class CloseWorkbookNativeRuntime : ExcelNativeRuntime
    {
        protected override void ExecuteStep(ExecuteArgs args)
        {
            var binder = (CloseWorkbookNativeBinder)args.Binder;
            ExcelClosingConstructs excelClosingConstructs = new ExcelClosingConstructs();
            // the session to handle it
            ExcelNativeClient excel = null;

            var sessionName = args.SessionName;
            excel = GetSession(sessionName) as ExcelNativeClient;
            var workbook = excel.Construct.Workbook;
            excelClosingConstructs.Workbook = workbook;
            excelClosingConstructs.ExcelEndSessionSave = binder.ExcelEndSessionSave;

            // If the file is saved, test binder.WorkbookExistOverwrite value and file save to verify error
            if (binder.ExcelEndSessionSave == ExcelEndSessionSave.Save)
            {
                var overwrite = binder.WorkbookExistOverwrite;
                excelClosingConstructs.SaveFile = binder.SaveFile;
                excelClosingConstructs.Overwrite = binder.WorkbookExistOverwrite;
                if (System.IO.File.Exists(binder.SaveFile))
                {
                    if (!overwrite)
                    {
                        // The error is raised inside Muffle, so whether the close still runs
                        // depends on how Muffle handles it.
                        Muffle(() => throw new ActivityException(ExcelError.CantSaveWorkbookCheckOverwrite, R.FileExist));
                    }
                }
            }

            Progress = 30;

            Log(R.ActivityClosingWorkbook, workbook);
 
            try
            {
                excel.CloseWorkBook(excelClosingConstructs);
                Progress = 60;
                // The session is removed only after CloseWorkBook returns, so a failed close
                // leaves the session registered.
                RemoveSession(sessionName);
            }
            catch (Exception ex)
            {
                // Only the message of the original exception is kept, under
                // ExcelError.GenericException.
                throw new ActivityException(ExcelError.GenericException, ex.Message);
            }

            Progress = 90;
        }
    }
}
