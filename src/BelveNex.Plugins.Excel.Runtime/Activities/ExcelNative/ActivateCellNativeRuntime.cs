/*
 * Activates a cell or a cell range in a worksheet through the native Excel client. The addressing
 * mode is one of four: a single reference, a single row and column position, a pair of corner
 * references, or a pair of corner positions. The client is opened locally from the binder or
 * fetched from the named session, and only a local client is closed afterwards. No exception
 * handling wraps the activation, so a client failure propagates out of the step before that close
 * is reached.
 */
namespace BelveNex.Plugins.Excel.Runtime.Activities.ExcelNative
{
    using System;
    using BelveNex.Plugins.Excel.Actions;
    using BelveNex.Plugins.Excel.Activities.ExcelNative;
    using BelveNex.Plugins.Excel.Binders.ExcelNative;
    using BelveNex.Plugins.Excel.ExcelClient;
    using BelveNex.Plugins.Runtime;
    using BelveNex.Resources.Plugins.Excel;

    [ActivityRuntime(Executes = typeof(ActivateCellNativeActivity))]
    public class ActivateCellNativeRuntime : ExcelNativeRuntime
    {
        protected override void ExecuteStep(ExecuteArgs args)
        {
            var sessionName = args.SessionName;
            var binder = (ActivateCellNativeBinder)args.Binder;

            ExcelNativeClient excel = null;

            // The specific flag only tells the client to use the named sheet; the worksheet name
            // itself always comes from binder.Worksheet.
            var specific = false;
            if (binder.TypeWorksheet == WorksheetType.Specific)
            {
                specific = true;
            }
            var worksheet = binder.Worksheet;

            if (binder.ResourceTypeConnection == ResourceTypeConnection.Local)
            {
                excel = GetExcelBaseClient(binder);
            }
            else
            {
                // The session object is cast with as, which gives null when it is not an
                // ExcelNativeClient.
                excel = GetSession(sessionName) as ExcelNativeClient;
            }

            Progress = 60;

            switch (binder.CellTypeMode)
            {
                case CellType.Reference:
                    Log(R.ActivityActivatCellReference, binder.RResultCellReference);
                    excel.ActivateCellByReference(binder.RResultCellReference, worksheet, specific);
                    break;
                case CellType.Position:
                    Log(R.ActivityActivatCellPosition, binder.ResultCellRow, binder.ResultCellColumn);
                    excel.ActivateCellByPosition(binder.RResultCellRow, binder.RResultCellColumn, worksheet, specific);
                    break;
                // The range modes pass two corners: the reference form passes left then right, and
                // the position form passes left row, left column, right row, right column, in that
                // order.
                case CellType.ReferenceRange:
                    Log(R.ActivityActivatRangeReference, binder.ResultCellLeft, binder.RResultCellRight);
                    excel.ActivateCellByRangeReference(binder.RResultCellLeft, binder.RResultCellRight, worksheet, specific);
                    break;
                case CellType.PositionRange:
                    Log(R.ActivityActivatRangePosition, binder.ResultCellLeftRow, binder.ResultCellLeftColumn, binder.ResultCellRightRow, binder.ResultCellRightColumn);
                    excel.ActivateCellByRangePoistion(binder.RResultCellLeftRow, binder.RResultCellLeftColumn, binder.RResultCellRightRow, binder.RResultCellRightColumn, worksheet, specific);
                    break;
            }

            // Only a locally opened client is closed; a session client stays open.
            if (binder.ResourceTypeConnection == ResourceTypeConnection.Local)
            {
                CloseExcelClientBase(excel, binder);
            }

            Progress = 90;
        }
    }
}
