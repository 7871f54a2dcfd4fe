/*
 * Copies a worksheet through an ExcelNativeClient, using the copy type, source workbook, source
 * sheet and destination sheet from the binder. The client is either opened just for this step
 * (Base connection) or taken from the named session. In the Base case the workbook is closed again
 * after the copy, and progress moves from 60 to 90.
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
	[ActivityRuntime(Executes = typeof(CopyWorksheetNativeActivity))]
	public class CopyWorksheetNativeRuntime : ExcelNativeRuntime
	{
		protected override void ExecuteStep(ExecuteArgs args)
		{
			string sessionName = args.SessionName;
			CopyWorksheetNativeBinder copyWorksheetNativeBinder = (CopyWorksheetNativeBinder)args.Binder;
			ExcelNativeClient excelNativeClient = null;
			// Base means this step owns the workbook: GetExcelBaseClient opens it here and it must
			// be closed here, while a session client stays open for later steps.
			if (copyWorksheetNativeBinder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				excelNativeClient = GetExcelBaseClient(copyWorksheetNativeBinder);
			}
			else
			{
				excelNativeClient = GetSession(sessionName) as ExcelNativeClient;
			}
			base.Progress = 60;
			Log(R.ActivityCopyworksheet, copyWorksheetNativeBinder.RWorkbookSheetSource, copyWorksheetNativeBinder.RWorkbookSheetDestination);
			// The exception filter only matches a Base connection, so a failed copy on a session
			// client propagates without touching the session's workbook.
			try
			{
				excelNativeClient.CopyWorksheet(copyWorksheetNativeBinder.CopyWorkSheetType, copyWorksheetNativeBinder.SourceWorkbook, copyWorksheetNativeBinder.RWorkbookSheetSource, copyWorksheetNativeBinder.RWorkbookSheetDestination);
			}
			catch when (copyWorksheetNativeBinder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				// A default ExcelClosingConstructs is passed rather than going through
				// CloseExcelClientBase, so the binder's save settings are not used for the
				// workbook left by a failed copy.
				excelNativeClient.CloseWorkBook(new ExcelClosingConstructs());
				throw;
			}
			PumpMessages();
			if (copyWorksheetNativeBinder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				CloseExcelClientBase(excelNativeClient, copyWorksheetNativeBinder);
			}
			base.Progress = 90;
		}
	}
}
