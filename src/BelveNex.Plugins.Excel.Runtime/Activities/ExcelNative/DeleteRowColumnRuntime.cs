/*
 * Deletes a run of rows or columns, or only their contents, in an Excel worksheet. It turns the
 * binder's worksheet type and delete type into two flags and gets the client from a binder
 * workbook object or the named session. It then calls DeleteRow or DeleteColumn with start index
 * and count. A client opened for an ExcelObject connection is closed after PumpMessages.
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

	[Runtime.ActivityRuntime(Executes = typeof(Activities.ExcelNative.DeleteRowColumnActivity))]
	public class DeleteRowColumnRuntime : ExcelNativeRuntime
	{
		protected override void ExecuteStep(Runtime.ExecuteArgs args)
		{
			var sessionName = args.SessionName;
			var binderContent = (Binders.ExcelNative.DeleteRowColumnBinder)args.Binder;
			ExcelClient.ExcelNativeClient excelClient = null;
			var isActiveSheet = false;

			if (binderContent.TypeWorksheet == Actions.WorksheetType.ActiveWorksheet)
			{
				isActiveSheet = true;
			}
			var worksheet = binderContent.Worksheet;
			// deleteContent is true only for DeleteContentType.Content and is forwarded to
			// DeleteRow or DeleteColumn; every other type leaves it false.
			var deleteContent = false;

			if (binderContent.DeleteContentType == Actions.DeleteContentType.Content)
			{
				deleteContent = true;
			}

			if (binderContent.ResourceTypeConnection == Actions.ResourceTypeConnection.ExcelObject)
				excelClient = GetExcelBaseClient(binderContent);
			else
				excelClient = GetSession(sessionName) as ExcelClient.ExcelNativeClient;

			Progress = 60;
			// Any RowColumnType other than Row is handled as a column.
			if (binderContent.RowColumnType == Actions.RowColumnType.Row)
			{
				// The log takes StartIndex while DeleteRow takes RStartIndex; both use RTotalCount
				// as the number of rows.
				Log(Resources.Plugins.Excel.R.ActivityDeleteRow, binderContent.RTotalCount, binderContent.StartIndex);
				excelClient.DeleteRow(binderContent.RStartIndex, binderContent.RTotalCount, worksheet, isActiveSheet, deleteContent);
			}
			else
			{
				Log(Resources.Plugins.Excel.R.ActivityDeleteColumn, binderContent.RTotalCount, binderContent.StartIndex);
				excelClient.DeleteColumn(binderContent.RStartIndex, binderContent.RTotalCount, worksheet, isActiveSheet, deleteContent);
			}
			PumpMessages();
			if (binderContent.ResourceTypeConnection == Actions.ResourceTypeConnection.ExcelObject)
				CloseExcelClientBase(excelClient, binderContent);

			Progress = 90;
		}
	}
}
