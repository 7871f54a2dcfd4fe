/*
 * Auto-fits a run of rows or columns in an Excel worksheet. It gets the ExcelNativeClient from a
 * binder workbook object or from the named session. RowColumnType picks the row or column call,
 * and after PumpMessages a client opened for an ExcelObject connection is closed again.
 */
using System;

namespace BelveNex.Plugins.Excel.Runtime.Activities.ExcelNative
{
	using Plugins = BelveNex.Plugins;
	using Runtime = BelveNex.Plugins.Runtime;
	using Activities = BelveNex.Plugins.Excel.Activities;
	using Binders = BelveNex.Plugins.Excel.Binders;
	using Actions = BelveNex.Plugins.Excel.Actions;
	using ExcelClient = BelveNex.Plugins.Excel.ExcelClient;
	using OpenXmlExcel = BelveNex.Plugins.OpenXmlExcel;
	using Helpers = BelveNex.Plugins.Helpers;
	using Types = BelveNex.Plugins.Types;

	[Runtime.ActivityRuntime(Executes = typeof(Activities.ExcelNative.AutoFitRowColumnActivity))]
	public class AutoFitRowColumnRuntime : ExcelNativeRuntime
	{
		protected override void ExecuteStep(Runtime.ExecuteArgs args)
		{
			var sessionName = args.SessionName;
			var binderContent = (Binders.ExcelNative.AutoFitRowColumnBinder)args.Binder;
			ExcelClient.ExcelNativeClient excelClient = null;
			var isActiveSheet = false;

			if (binderContent.TypeWorksheet == Actions.WorksheetType.ActiveWorksheet)
			{
				isActiveSheet = true;
			}

			var worksheet = binderContent.Worksheet;
			if (binderContent.ResourceTypeConnection == Actions.ResourceTypeConnection.ExcelObject)
				excelClient = GetExcelBaseClient(binderContent);
			else
				excelClient = GetSession(sessionName) as ExcelClient.ExcelNativeClient;

			Progress = 60;
			// RStartIndex and RTotalCount pass straight through; any RowColumnType other than Row
			// goes to AutoFitColumn.
			if (binderContent.RowColumnType == Actions.RowColumnType.Row)
				excelClient.AutoFitRow(binderContent.RStartIndex, binderContent.RTotalCount, worksheet, isActiveSheet);
			else
				excelClient.AutoFitColumn(binderContent.RStartIndex, binderContent.RTotalCount, worksheet, isActiveSheet);
			PumpMessages();
			// Closing comes after PumpMessages and runs only for an ExcelObject connection, and
			// only when the auto-fit call returned without throwing.
			if (binderContent.ResourceTypeConnection == Actions.ResourceTypeConnection.ExcelObject)
				CloseExcelClientBase(excelClient, binderContent);

			Progress = 90;
		}
	}
}
