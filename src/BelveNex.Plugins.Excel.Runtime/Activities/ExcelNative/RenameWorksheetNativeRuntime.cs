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
			string sessionName = ((RuntimeEventArgs)(object)args).SessionName;
			RenameWorksheetNativeBinder renameWorksheetNativeBinder = (RenameWorksheetNativeBinder)((RuntimeEventArgs)(object)args).Binder;
			ExcelNativeClient excelNativeClient = null;
			if (((ExcelNativeSessionBinder)(object)renameWorksheetNativeBinder).ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				excelNativeClient = GetExcelBaseClient((ExcelNativeSessionBinder)(object)renameWorksheetNativeBinder);
			}
			else
			{
				object session = GetSession(sessionName);
				excelNativeClient = (session as ExcelNativeClient);
			}
			base.Progress = 60;
			Log(R.ActivityRenameworksheet, new object[2]
			{
				renameWorksheetNativeBinder.RWorkbookSheet,
				renameWorksheetNativeBinder.RWorkbookSheetNewName
			});
			try
			{
				excelNativeClient.RenameWorksheet(renameWorksheetNativeBinder.RWorkbookSheet, renameWorksheetNativeBinder.RWorkbookSheetNewName);
			}
			catch when (((ExcelNativeSessionBinder)(object)renameWorksheetNativeBinder).ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				excelNativeClient.CloseWorkBook(new ExcelClosingConstructs());
				throw;
			}
			PumpMessages();
			if (((ExcelNativeSessionBinder)(object)renameWorksheetNativeBinder).ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				CloseExcelClientBase(excelNativeClient, (ExcelNativeSessionBinder)(object)renameWorksheetNativeBinder);
			}
			base.Progress = 90;
		}
	}
}
