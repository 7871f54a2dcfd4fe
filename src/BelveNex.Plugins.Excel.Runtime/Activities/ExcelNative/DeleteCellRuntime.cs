/*
 * Deletes a single cell or clears its contents in an Excel worksheet. The cell is addressed either
 * by reference or by row and column, and DeleteContentType decides between removing the cell with
 * DeleteCellType and writing an empty string into it. The client is obtained from a binder
 * workbook object or from the named session, and only the former is closed at the end.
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

	[Runtime.ActivityRuntime(Executes = typeof(Activities.ExcelNative.DeleteCellActivity))]
	public class DeleteCellRuntime : ExcelNativeRuntime
	{
		protected override void ExecuteStep(Runtime.ExecuteArgs args)
		{
			var sessionName = args.SessionName;
			var binderContent = (Binders.ExcelNative.DeleteCellBinder)args.Binder;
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
			// The two outer branches differ only in how the reference is obtained; the inner
			// choice between delete and clear is the same in both.
			if (binderContent.CellTypeMode == Actions.CellTypeMini.Reference)
			{
				if (binderContent.DeleteContentType == Actions.DeleteContentType.Delete)
				{
					excelClient.DeleteCell(binderContent.RResultCellReference, binderContent.DeleteCellType, worksheet, isActiveSheet);
				}
				else
				{
					// Any DeleteContentType other than Delete keeps the cell and overwrites its
					// value with string.Empty through SetCellByReference.
					excelClient.SetCellByReference(string.Empty, binderContent.RResultCellReference, worksheet, !isActiveSheet, true);
				}
			}
			else
			{
				var row = binderContent.RResultCellRow;
				var column = binderContent.RResultCellColumn;
				// Row and column are turned into a reference first, because DeleteCell and
				// SetCellByReference both take a reference string.
				var resultCellRef = excelClient.GetCellReference(row, column);
				if (binderContent.DeleteContentType == Actions.DeleteContentType.Delete)
				{
					excelClient.DeleteCell(resultCellRef, binderContent.DeleteCellType, worksheet, isActiveSheet);
				}
				else
				{
					excelClient.SetCellByReference(string.Empty, resultCellRef, worksheet, !isActiveSheet, true);
				}
			}
			PumpMessages();
			// Only a client opened for an ExcelObject connection is closed, after PumpMessages and
			// only when the calls above did not throw.
			if (binderContent.ResourceTypeConnection == Actions.ResourceTypeConnection.ExcelObject)
				CloseExcelClientBase(excelClient, binderContent);

			Progress = 90;
		}
	}
}
