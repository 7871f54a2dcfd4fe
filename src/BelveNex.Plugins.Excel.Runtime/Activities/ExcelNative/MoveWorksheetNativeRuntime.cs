/*
 * Moves a worksheet inside the workbook through an ExcelNativeClient. The sheet comes from the
 * binder and the move type decides whether a destination is used. The client is opened for this
 * step (Base connection) or taken from the named session. A Base workbook is closed with default
 * settings if the move fails, and with the binder's save option if it succeeds.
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
	[ActivityRuntime(Executes = typeof(MoveWorksheetNativeActivity))]
	public class MoveWorksheetNativeRuntime : ExcelNativeRuntime
	{
		protected override void ExecuteStep(ExecuteArgs args)
		{
			string sessionName = args.SessionName;
			MoveWorksheetNativeBinder moveWorksheetNative = (MoveWorksheetNativeBinder)args.Binder;
			ExcelNativeClient excelNativeClient = null;
			if (moveWorksheetNative.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				excelNativeClient = GetExcelBaseClient(moveWorksheetNative);
			}
			else
			{
				excelNativeClient = GetSession(sessionName) as ExcelNativeClient;
			}
			base.Progress = 60;
			// The destination stays empty for every move type except toposition, so the client
			// receives a sheet target only when moving to a position.
			string destination = string.Empty;
			if (moveWorksheetNative.MoveWorkSheetType == MoveWorkSheetType.toposition)
			{
				destination = moveWorksheetNative.RWorkbookSheetDestination;
			}
			// The filter catches only for a Base connection; a session client's workbook is left
			// open and the error propagates unchanged.
			try
			{
				excelNativeClient.MoveWorksheet(moveWorksheetNative.RWorkbookSheetSource, moveWorksheetNative.MoveWorkSheetType, destination);
			}
			catch when (moveWorksheetNative.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				excelNativeClient.CloseWorkBook(new ExcelClosingConstructs());
				throw;
			}
			PumpMessages();
			if (moveWorksheetNative.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				CloseExcelClientBase(excelNativeClient, moveWorksheetNative);
			}
			base.Progress = 90;
		}
	}
}
