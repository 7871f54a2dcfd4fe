/*
 * Reads the name and/or index of the active worksheet into flow variables, depending on two
 * independent flags in the binder. The client is opened for this step (Base connection) or taken
 * from the named session, and a Base workbook is closed afterwards with the binder's save
 * settings. If neither flag is set, the step only opens and closes the workbook.
 */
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
			GetActiveWorksheetNativeBinder getActiveWorksheetNativeBinder = (GetActiveWorksheetNativeBinder)args.Binder;
			string sessionName = args.SessionName;
			ExcelNativeClient excelNativeClient = null;
			if (getActiveWorksheetNativeBinder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				excelNativeClient = GetExcelBaseClient(getActiveWorksheetNativeBinder);
			}
			else
			{
				excelNativeClient = GetSession(sessionName) as ExcelNativeClient;
			}
			base.Progress = 60;
			// Each result variable is validated just before it is written, so an invalid name
			// stops the step at that point.
			if (getActiveWorksheetNativeBinder.SetWorksheetVariable)
			{
				string rResultWorksheet = getActiveWorksheetNativeBinder.RResultWorksheet;
				Log(R.ActivityActiveworksheetName, rResultWorksheet);
				ValidateVariable(rResultWorksheet);
				UpdateVariable(rResultWorksheet, excelNativeClient.GetActiveWorksheetName());
			}
			// The index is written independently of the name; both can be set in one run.
			if (getActiveWorksheetNativeBinder.SetIndexVariable)
			{
				string rResultIndex = getActiveWorksheetNativeBinder.RResultIndex;
				Log(R.ActivityActiveworksheetIndex, rResultIndex);
				ValidateVariable(rResultIndex);
				UpdateVariable(rResultIndex, excelNativeClient.GetActiveWorksheetIndex());
			}
			if (getActiveWorksheetNativeBinder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				CloseExcelClientBase(excelNativeClient, getActiveWorksheetNativeBinder);
			}
			base.Progress = 90;
		}
	}
}
