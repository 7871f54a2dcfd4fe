/*
 * Removes one named worksheet through an ExcelNativeClient taken from the named session or opened
 * just for this step. For a Base connection, a failed removal closes the workbook with a default
 * ExcelClosingConstructs and rethrows. A successful one is closed through CloseExcelClientBase, so
 * the removal is kept only if the binder's save option saves it.
 */
using BelveNex.Plugins.Excel.Actions;
using BelveNex.Plugins.Excel.Activities.ExcelNative;
using BelveNex.Plugins.Excel.Binders.ExcelNative;
using BelveNex.Plugins.Excel.ExcelClient;
using BelveNex.Plugins.Runtime;
using BelveNex.Plugins.Types;
using BelveNex.Resources.Plugins.Excel;
using System;

namespace BelveNex.Plugins.Excel.Runtime.Activities.ExcelNative
{
	[ActivityRuntime(Executes = typeof(RemoveWorksheetNativeActivity))]
	public class RemoveWorksheetNativeRuntime : ExcelNativeRuntime
	{
		protected override void ExecuteStep(ExecuteArgs args)
		{
			string sessionName = args.SessionName;
			RemoveWorksheetNativeBinder removeWorksheetNativeBinder = (RemoveWorksheetNativeBinder)args.Binder;
			ExcelNativeClient excelNativeClient = null;
			if (removeWorksheetNativeBinder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				excelNativeClient = GetExcelBaseClient(removeWorksheetNativeBinder);
			}
			else
			{
				excelNativeClient = GetSession(sessionName) as ExcelNativeClient;
			}
			base.Progress = 60;
			Log(R.ActivityRemoveworksheet, removeWorksheetNativeBinder.RWorkbookSheet);
			// For session clients the filter does not match, so the exception reaches the caller
			// and the session keeps its workbook open.
			try
			{
				excelNativeClient.RemoveWorksheet(removeWorksheetNativeBinder.RWorkbookSheet);
			}
			catch when (removeWorksheetNativeBinder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				excelNativeClient.CloseWorkBook(new ExcelClosingConstructs());
				throw;
			}
			PumpMessages();
			if (removeWorksheetNativeBinder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				CloseExcelClientBase(excelNativeClient, removeWorksheetNativeBinder);
			}
			base.Progress = 90;
		}
	}
}
