/*
 * Reads the active cell or active range of a worksheet and writes it into one, two or four flow
 * variables, chosen by CellTypeMode. Every target variable is validated before any workbook is
 * opened, so a bad variable name stops the step before a Base workbook is touched. The client is
 * then either opened for this step or taken from the named session. Each mode logs and queries the
 * client, and a Base workbook is closed again afterwards.
 */
using BelveNex.Plugins.Excel.Actions;
using BelveNex.Plugins.Excel.Activities.ExcelNative;
using BelveNex.Plugins.Excel.Binders.ExcelNative;
using BelveNex.Plugins.Excel.ExcelClient;
using BelveNex.Plugins.Runtime;
using BelveNex.Resources.Plugins.Excel;
using System;

namespace BelveNex.Plugins.Excel.Runtime.Activities.ExcelNative
{
	[ActivityRuntime(Executes = typeof(GetActiveCellNativeActivity))]
	public class GetActiveCellNativeRuntime : ExcelNativeRuntime
	{
		protected override void ExecuteStep(ExecuteArgs args)
		{
			string sessionName = args.SessionName;
			GetActiveCellNativeBinder getActiveCellNativeBinder = (GetActiveCellNativeBinder)args.Binder;
			ExcelNativeClient excelNativeClient = null;
			// isTemp is true only for WorksheetType.Temp and is passed unchanged to every client
			// query below.
			bool isTemp = false;
			if (getActiveCellNativeBinder.TypeWorksheet == WorksheetType.Temp)
			{
				isTemp = true;
			}
			string worksheet = getActiveCellNativeBinder.Worksheet;
			// This switch must list the same modes as the one below; a mode that appears in
			// neither validates nothing and writes nothing.
			switch (getActiveCellNativeBinder.CellTypeMode)
			{
			case CellType.Reference:
				ValidateVariable(getActiveCellNativeBinder.RResultCellReference);
				break;
			case CellType.Position:
				ValidateVariable(getActiveCellNativeBinder.RResultCellRow);
				ValidateVariable(getActiveCellNativeBinder.RResultCellColumn);
				break;
			case CellType.Reference_Range:
				ValidateVariable(getActiveCellNativeBinder.RResultCellLeft);
				ValidateVariable(getActiveCellNativeBinder.RResultCellRight);
				break;
			case CellType.Position_Range:
				ValidateVariable(getActiveCellNativeBinder.RResultCellLeftRow);
				ValidateVariable(getActiveCellNativeBinder.RResultCellLeftColumn);
				ValidateVariable(getActiveCellNativeBinder.RResultCellRightRow);
				ValidateVariable(getActiveCellNativeBinder.RResultCellRightColumn);
				break;
			}
			// The client is obtained only after validation succeeds, so the Base workbook is never
			// opened for a step that is going to fail on its variables.
			if (getActiveCellNativeBinder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				excelNativeClient = GetExcelBaseClient(getActiveCellNativeBinder);
			}
			else
			{
				excelNativeClient = GetSession(sessionName) as ExcelNativeClient;
			}
			base.Progress = 60;
			// The variables written are the same ones validated above, mode by mode.
			switch (getActiveCellNativeBinder.CellTypeMode)
			{
			case CellType.Reference:
				Log(R.ActivityGetActivatCellReference, getActiveCellNativeBinder.RResultCellReference);
				UpdateVariable(getActiveCellNativeBinder.RResultCellReference, excelNativeClient.GetActivateCellByReference(worksheet, isTemp));
				break;
			// Position returns the active cell as two values, a row and a column, written to
			// separate variables.
			case CellType.Position:
				Log(R.ActivityGetActivatCellPosition, getActiveCellNativeBinder.RResultCellRow, getActiveCellNativeBinder.RResultCellColumn);
				UpdateVariable(getActiveCellNativeBinder.RResultCellRow, excelNativeClient.GetActivateCellRowByPosition(worksheet, isTemp));
				UpdateVariable(getActiveCellNativeBinder.RResultCellColumn, excelNativeClient.GetActivateCellColumnByPosition(worksheet, isTemp));
				break;
			// Reference_Range writes the upper-left and lower-right corner references of the
			// active range into two variables.
			case CellType.Reference_Range:
				Log(R.ActivityGetActivatRangeReference, getActiveCellNativeBinder.RResultCellLeft, getActiveCellNativeBinder.RResultCellRight);
				UpdateVariable(getActiveCellNativeBinder.RResultCellLeft, excelNativeClient.GetActivateUpplerLeftCellByReference(worksheet, isTemp));
				UpdateVariable(getActiveCellNativeBinder.RResultCellRight, excelNativeClient.GetActivateLowerRightCellByReference(worksheet, isTemp));
				break;
			// Position_Range writes four values: the row and column of the upper-left corner, then
			// the row and column of the lower-right corner.
			case CellType.Position_Range:
				Log(R.ActivityGetActivatRangePosition, getActiveCellNativeBinder.RResultCellLeftRow, getActiveCellNativeBinder.RResultCellLeftColumn, getActiveCellNativeBinder.RResultCellRightRow, getActiveCellNativeBinder.RResultCellRightColumn);
				UpdateVariable(getActiveCellNativeBinder.RResultCellLeftRow, excelNativeClient.GetActivateUpplerLeftCellRowByPosition(worksheet, isTemp));
				UpdateVariable(getActiveCellNativeBinder.RResultCellLeftColumn, excelNativeClient.GetActivateUpplerLeftCellColumnByPosition(worksheet, isTemp));
				UpdateVariable(getActiveCellNativeBinder.RResultCellRightRow, excelNativeClient.GetActivateLowerRightCellRowByPosition(worksheet, isTemp));
				UpdateVariable(getActiveCellNativeBinder.RResultCellRightColumn, excelNativeClient.GetActivateLowerRightCellColumnByPosition(worksheet, isTemp));
				break;
			}
			// Closing happens only after every variable has been updated, so the results come from
			// the still-open workbook.
			if (getActiveCellNativeBinder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				CloseExcelClientBase(excelNativeClient, getActiveCellNativeBinder);
			}
			base.Progress = 90;
		}
	}
}
