/*
 * Converts between the two ways of addressing a cell and stores the answer in workflow variables.
 * Given a reference, it asks the client for the row and column numbers; given a row and column, it
 * asks for the reference. The client comes from a binder workbook object, which is closed at the
 * end, or from the named session.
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

	[Runtime.ActivityRuntime(Executes = typeof(Activities.ExcelNative.GetCellReferenceNativeActivity))]
	public class GetCellReferenceNativelRuntime : ExcelNativeRuntime
	{
		protected override void ExecuteStep(Runtime.ExecuteArgs args)
		{
			var sessionName = args.SessionName;
			var binderContent = (Binders.ExcelNative.GetCellReferenceNativeBinder)args.Binder;
			ExcelClient.ExcelNativeClient excelClient = null;
			if (binderContent.ResourceTypeConnection == Actions.ResourceTypeConnection.ExcelObject)
				excelClient = GetExcelBaseClient(binderContent);
			else
				excelClient = GetSession(sessionName) as ExcelClient.ExcelNativeClient;

			Progress = 60;
			if (binderContent.CellTypeMode == Actions.CellTypeMini.Reference)
			{
				// Reference mode writes two variables, row and column, each as its ToString text,
				// and leaves the reference variable untouched.
				var row = excelClient.GetCellRow(binderContent.RResultCellReference);
				var column = excelClient.GetCellColumn(binderContent.RResultCellReference);
				UpdateVariable(binderContent.ResultCellRowVariable, row.ToString());
				UpdateVariable(binderContent.ResultCellColumnVariable, column.ToString());
			}
			else
			{
				// Position mode writes only ResultCellReferenceVariable; the row and column
				// variables are not set here.
				var row = binderContent.RResultCellRow;
				var column = binderContent.RResultCellColumn;
				var resultCellRef = excelClient.GetCellReference(row, column);
				UpdateVariable(binderContent.ResultCellReferenceVariable, resultCellRef);
			}
			PumpMessages();
			// Only a client opened for an ExcelObject connection is closed, after the variables
			// have been written.
			if (binderContent.ResourceTypeConnection == Actions.ResourceTypeConnection.ExcelObject)
				CloseExcelClientBase(excelClient, binderContent);

			Progress = 90;
		}
	}
}
