/*
 * Moves the Excel selection to a cell or range described by an ActivateCellBinder, given as a
 * single reference, a row and column, two corner references or two corner positions. The workbook
 * is either opened through a client connection and closed at the end of the step, or taken from a
 * session the runtime already holds.
 */
using BelveNex.Plugins.Excel.Actions;
using BelveNex.Plugins.Excel.Activities.Excel;
using BelveNex.Plugins.Excel.Binders.Excel;
using BelveNex.Plugins.Runtime;
using BelveNex.Resources.Plugins.Excel;

namespace BelveNex.Plugins.Excel.Runtime.Activities.Excel
{
    /// <summary>
    /// The attribute ties this runtime to ActivateCellActivity, whose binder ExecuteStep casts to
    /// ActivateCellBinder.
    /// </summary>
    [ActivityRuntime(Executes = typeof(ActivateCellActivity))]
    public class ActivateCellRuntime : ExcelRuntime
    {
        protected override void ExecuteStep(ExecuteArgs args)
        {
            var client = args.SessionName;
            var binder = (ActivateCellBinder)args.Binder;

            // The installation check runs before any workbook is opened or looked up, so a missing
            // Excel stops the step before it connects.
            ExcelAction.CheckForExcelInstallation();

            ExcelBase excel = null;
            // Client mode opens its own workbook from the binder settings; other modes reuse the
            // session named by args.SessionName, and the as-cast gives null when that session is
            // not an ExcelBase.
            if (binder.ResourceTypeConnection == ResourceTypeConnection.Client)
            {
                excel = GetExcelBaseClient(binder);
            }
            else
            {
                excel = this.GetSession(client) as ExcelBase;
            }

            Progress = 60;

            // A CellTypeMode outside these four cases activates nothing but still reaches the
            // close and the final progress value.
            switch (binder.CellTypeMode)
            {
                case CellType.Reference:
                    {
                        this.Log(R.ActivityActivatCellReference, binder.RResultCellReference);

                        excel.ActivateCellByReference(binder.RResultCellReference);

                        break;
                    }
                case CellType.Position:
                    {
                        this.Log(R.ActivityActivatCellPosition, binder.ResultCellRow, binder.ResultCellColumn);

                        excel.ActivateCellByPosition(binder.RResultCellRow, binder.RResultCellColumn);

                        break;
                    }
                case CellType.ReferenceRange:
                    {
                        this.Log(R.ActivityActivatRangeReference, binder.ResultCellLeft, binder.RResultCellRight);

                        excel.ActivateCellByRangeReference(binder.RResultCellLeft, binder.RResultCellRight);

                        break;
                    }
                case CellType.PositionRange:
                    {
                        this.Log(R.ActivityActivatRangePosition, binder.ResultCellLeftRow, binder.ResultCellLeftColumn, binder.ResultCellRightRow, binder.ResultCellRightColumn);

                        excel.ActivateCellByRangePoistion(binder.RResultCellLeftRow, binder.RResultCellLeftColumn, binder.RResultCellRightRow, binder.RResultCellRightColumn);

                        break;
                    }
            }

            // Only a client-mode workbook is closed here; a named session stays open for later
            // steps.
            if (binder.ResourceTypeConnection == ResourceTypeConnection.Client)
            {
                CloseExcelClientBase(excel, binder);
            }

            Progress = 90;
        }
    }
}
