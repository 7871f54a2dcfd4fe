/*
 * Searches workbook cells for a text and stores the matches in a dataset. It gets the client from
 * a binder workbook object or the named session and logs a message that depends on the search
 * scope. It then calls SerachCellValue once and passes the result with the RDataset target to
 * CreateDataset. A client opened for an ExcelObject connection is closed last.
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

	[Runtime.ActivityRuntime(Executes = typeof(Activities.ExcelNative.SearchCellValueActivity))]
	public class SearchCellValueRuntime : ExcelNativeRuntime
	{
		protected override void ExecuteStep(Runtime.ExecuteArgs args)
		{
			var sessionName = args.SessionName;
			var binderContent = (Binders.ExcelNative.SearchCellValueBinder)args.Binder;
			ExcelClient.ExcelNativeClient excelClient = null;
			if (binderContent.ResourceTypeConnection == Actions.ResourceTypeConnection.ExcelObject)
				excelClient = GetExcelBaseClient(binderContent);
			else
				excelClient = GetSession(sessionName) as ExcelClient.ExcelNativeClient;

			Progress = 60;
			var dataset = binderContent.RDataset;
			// results starts as an empty DataSet with CellReference, CellValue and WorksheetName
			// columns and is reassigned to whatever SerachCellValue returns.
			Plugins.Types.DataSet results = new Plugins.Types.DataSet(new[] { "CellReference", "CellValue", "WorksheetName" });
			// These checks only choose a log message; SearchWorkSheetType holds a single value, so
			// at most one of them logs, and the search below runs once in every case.
			if (binderContent.SearchWorkSheetType == Actions.SearchWorkSheetType.All)
			{
				Log(Resources.Plugins.Excel.R.ActivitySearchAll, binderContent.SearchText);
			}
			if (binderContent.SearchWorkSheetType == Actions.SearchWorkSheetType.Active)
			{
				Log(Resources.Plugins.Excel.R.ActivitySearchActive, binderContent.SearchText);
			}
			if (binderContent.SearchWorkSheetType == Actions.SearchWorkSheetType.Text)
			{
				// Only the Text scope also logs RWorkbookSheet next to the search text.
				Log(Resources.Plugins.Excel.R.ActivitySearchText, binderContent.SearchText, binderContent.RWorkbookSheet);
			}
			// RWorkbookSheet and RSearchText are passed for every search type.
			results = excelClient.SerachCellValue(binderContent.SearchWorkSheetType, binderContent.RWorkbookSheet, binderContent.RSearchText);
			PumpMessages();

			Progress = 70;

			// CreateDataset runs after progress moves to 70 and before the client is closed.
			CreateDataset(dataset, results);

			if (binderContent.ResourceTypeConnection == Actions.ResourceTypeConnection.ExcelObject)
				CloseExcelClientBase(excelClient, binderContent);

			Progress = 90;
		}
	}
}
