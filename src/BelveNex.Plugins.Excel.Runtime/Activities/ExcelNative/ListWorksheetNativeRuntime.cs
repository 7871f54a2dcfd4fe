/*
 * Lists every worksheet of the workbook into a dataset variable named by the binder. The list
 * comes from ListWorksheetinformation on a client that is opened for this step (Base connection)
 * or taken from the named session. The dataset is stored before a Base workbook is closed, and
 * progress runs 60, 70, 90.
 */
using BelveNex.Plugins.Excel.Actions;
using BelveNex.Plugins.Excel.Activities.ExcelNative;
using BelveNex.Plugins.Excel.Binders.ExcelNative;
using BelveNex.Plugins.Excel.ExcelClient;
using BelveNex.Plugins.Runtime;
using BelveNex.Plugins.Types;
using BelveNex.Resources.Plugins.Excel;
using System;
using System.Data;

namespace BelveNex.Plugins.Excel.Runtime.Activities.ExcelNative
{
	[ActivityRuntime(Executes = typeof(ListWorksheetNativeActivity))]
	public class ListWorksheetNativeRuntime : ExcelNativeRuntime
	{
		protected override void ExecuteStep(ExecuteArgs args)
		{
			string sessionName = args.SessionName;
			ListWorksheetNativeBinder listWorksheetNativeBinder = (ListWorksheetNativeBinder)args.Binder;
			ExcelNativeClient excelNativeClient = null;
			if (listWorksheetNativeBinder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				excelNativeClient = GetExcelBaseClient(listWorksheetNativeBinder);
			}
			else
			{
				excelNativeClient = GetSession(sessionName) as ExcelNativeClient;
			}
			base.Progress = 60;
			string rDataset = listWorksheetNativeBinder.RDataset;
			Log(R.ActivityListworksheet, rDataset);
			BelveNex.Plugins.Types.DataSet dataSet = new BelveNex.Plugins.Types.DataSet(new string[4] { "WorksheetName", "WorksheetIndex", "IsActive", "IsVisible" });
			// The dataset returned by the client is the one stored; the column layout above is
			// replaced by this result.
			dataSet = excelNativeClient.ListWorksheetinformation();
			PumpMessages();
			base.Progress = 70;
			// The dataset variable is created before CloseExcelClientBase, so a failing save on
			// close does not stop the list from being stored.
			CreateDataset(rDataset, dataSet);
			if (listWorksheetNativeBinder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				CloseExcelClientBase(excelNativeClient, listWorksheetNativeBinder);
			}
			base.Progress = 90;
		}
	}
}
