/*
 * Renames one worksheet through an ExcelNativeClient, using the current and new names from the
 * binder. The client is taken from the named session or opened just for this step. For a Base
 * connection a failed rename closes the workbook with a default closing construct and rethrows.
 * After success the workbook is closed through CloseExcelClientBase with the binder's save option.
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
	[ActivityRuntime(Executes = typeof(RenameWorksheetNativeActivity))]
	public class RenameWorksheetNativeRuntime : ExcelNativeRuntime
	{
		protected override void ExecuteStep(ExecuteArgs args)
		{
			string sessionName = args.SessionName;
			RenameWorksheetNativeBinder renameWorksheetNativeBinder = (RenameWorksheetNativeBinder)args.Binder;
			ExcelNativeClient excelNativeClient = null;
			if (renameWorksheetNativeBinder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				excelNativeClient = GetExcelBaseClient(renameWorksheetNativeBinder);
			}
			else
			{
				excelNativeClient = GetSession(sessionName) as ExcelNativeClient;
			}
			base.Progress = 60;
			Log(R.ActivityRenameworksheet, renameWorksheetNativeBinder.RWorkbookSheet, renameWorksheetNativeBinder.RWorkbookSheetNewName);
			// The filter catches only Base connections, so the workbook this step opened is not
			// left open after a failed rename.
			try
			{
				excelNativeClient.RenameWorksheet(renameWorksheetNativeBinder.RWorkbookSheet, renameWorksheetNativeBinder.RWorkbookSheetNewName);
			}
			catch when (renameWorksheetNativeBinder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				// Default closing settings are used here so that the binder's SaveAs checks in
				// CloseExcelClientBase are not run on the error path.
				excelNativeClient.CloseWorkBook(new ExcelClosingConstructs());
				throw;
			}
			PumpMessages();
			if (renameWorksheetNativeBinder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				CloseExcelClientBase(excelNativeClient, renameWorksheetNativeBinder);
			}
			base.Progress = 90;
		}
	}
}
