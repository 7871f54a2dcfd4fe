/*
 * Checks that Excel's automation server can be started before a step runs, and reports any failure
 * as the plugin's ExcelNotInstalled error.
 */
namespace BelveNex.Plugins.Excel.Actions
{
    using System;
    using BelveNex.Resources.Plugins.Excel;
    using Microsoft.Office.Interop.Excel;

    public static class ExcelAction
    {
        /// <summary>Fails the step unless Excel's automation server can be started.</summary>
        public static void CheckForExcelInstallation()
        {
            try
            {
                // Starting an Application and quitting it at once shows the COM server can be
                // created. A failure of any exception type is reported with its original message.
                new Application().Quit();
            }
            catch (Exception ex)
            {
                throw new ActivityException(ExcelError.ExcelNotInstalled, R.ExcelNotInstalled_f, ex.Message);
            }
        }
    }
}
