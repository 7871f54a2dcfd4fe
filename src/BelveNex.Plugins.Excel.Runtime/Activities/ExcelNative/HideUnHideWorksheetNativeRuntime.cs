/*
 * Hides or unhides one worksheet through an ExcelNativeClient, depending on the binder's Action.
 * The client is opened for this step (Base connection) or taken from the named session. For a Base
 * connection the workbook is closed afterwards, which applies the binder's save option to the
 * visibility change.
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
	[ActivityRuntime(Executes = typeof(HideUnhideWorksheetNativeActivity))]
	public class HideUnHideWorksheetNativeRuntime : ExcelNativeRuntime
	{
		protected override void ExecuteStep(ExecuteArgs args)
		{
			string sessionName = args.SessionName;
			HideUnhideWorksheetNativeBinder hideUnhideWorksheetNativeBinder = (HideUnhideWorksheetNativeBinder)args.Binder;
			ExcelNativeClient excelNativeClient = null;
			if (hideUnhideWorksheetNativeBinder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				excelNativeClient = GetExcelBaseClient(hideUnhideWorksheetNativeBinder);
			}
			else
			{
				excelNativeClient = GetSession(sessionName) as ExcelNativeClient;
			}
			base.Progress = 60;
			bool hide = true;
			// Only Hide is tested here; every other Action value takes the unhide branch.
			if (hideUnhideWorksheetNativeBinder.Action == HideUnHideAction.Hide)
			{
				hide = true;
				Log(R.ActivityHideworksheet, hideUnhideWorksheetNativeBinder.RWorkbookSheet);
				excelNativeClient.HideUnHideWorksheet(hideUnhideWorksheetNativeBinder.RWorkbookSheet, hide);
			}
			else
			{
				hide = false;
				Log(R.ActivityUnHideworksheet, hideUnhideWorksheetNativeBinder.RWorkbookSheet);
				excelNativeClient.HideUnHideWorksheet(hideUnhideWorksheetNativeBinder.RWorkbookSheet, hide);
			}
			PumpMessages();
			// The workbook is closed only after PumpMessages has run, so the change is made before
			// the close.
			if (hideUnhideWorksheetNativeBinder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				CloseExcelClientBase(excelNativeClient, hideUnhideWorksheetNativeBinder);
			}
			base.Progress = 90;
		}
	}
}
