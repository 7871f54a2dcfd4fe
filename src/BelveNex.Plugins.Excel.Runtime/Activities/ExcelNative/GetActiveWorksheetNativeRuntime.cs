using BelveNex.Plugins.Excel.Actions;
using BelveNex.Plugins.Excel.Activities.ExcelNative;
using BelveNex.Plugins.Excel.Binders.ExcelNative;
using BelveNex.Plugins.Excel.ExcelClient;
using BelveNex.Plugins.Runtime;
using BelveNex.Resources.Plugins.Excel;

namespace BelveNex.Plugins.Excel.Runtime.Activities.ExcelNative
{
	[ActivityRuntime(Executes = typeof(GetActiveWorksheetNativeActivity))]
	public class GetActiveWorksheetNativeRuntime : ExcelNativeRuntime
	{
		protected override void ExecuteStep(ExecuteArgs args)
		{
			GetActiveWorksheetNativeBinder getActiveWorksheetNativeBinder = (GetActiveWorksheetNativeBinder)((RuntimeEventArgs)(object)args).Binder;
			string sessionName = ((RuntimeEventArgs)(object)args).SessionName;
			ExcelNativeClient excelNativeClient = null;
			if (((ExcelNativeSessionBinder)(object)getActiveWorksheetNativeBinder).ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				excelNativeClient = GetExcelBaseClient((ExcelNativeSessionBinder)(object)getActiveWorksheetNativeBinder);
			}
			else
			{
				object session = GetSession(sessionName);
				excelNativeClient = (session as ExcelNativeClient);
			}
			base.Progress = 60;
			if (getActiveWorksheetNativeBinder.SetWorksheetVariable)
			{
				string rResultWorksheet = getActiveWorksheetNativeBinder.RResultWorksheet;
				Log(R.ActivityActiveworksheetName, new object[1] { rResultWorksheet });
				ValidateVariable(rResultWorksheet);
				UpdateVariable(rResultWorksheet, excelNativeClient.GetActiveWorksheetName());
			}
			if (getActiveWorksheetNativeBinder.SetIndexVariable)
			{
				string rResultIndex = getActiveWorksheetNativeBinder.RResultIndex;
				Log(R.ActivityActiveworksheetIndex, new object[1] { rResultIndex });
				ValidateVariable(rResultIndex);
				UpdateVariable(rResultIndex, excelNativeClient.GetActiveWorksheetIndex());
			}
			if (((ExcelNativeSessionBinder)(object)getActiveWorksheetNativeBinder).ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				CloseExcelClientBase(excelNativeClient, (ExcelNativeSessionBinder)(object)getActiveWorksheetNativeBinder);
			}
			base.Progress = 90;
		}
	}
}
