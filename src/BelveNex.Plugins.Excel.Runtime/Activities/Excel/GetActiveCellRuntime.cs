/*
 * Reads where the active cell or selected range sits in Excel and writes it into workflow
 * variables. binder.CellTypeMode picks one of four shapes: a cell reference, a row and column, the
 * upper-left and lower-right references, or the four row and column numbers of those corners. A
 * first pass over the same mode checks every target variable, and only then is the workbook
 * opened, so any failure in those checks happens before a client workbook is open. A second pass
 * logs, queries ExcelBase and stores each result with UpdateVariable.
 */
using BelveNex.Plugins.Excel.Actions;
using BelveNex.Plugins.Excel.Activities.Excel;
using BelveNex.Plugins.Excel.Binders.Excel;
using BelveNex.Plugins.Runtime;
using BelveNex.Resources.Plugins.Excel;

namespace BelveNex.Plugins.Excel.Runtime.Activities.Excel
{
    [ActivityRuntime(Executes = typeof(GetActiveCellActivity))]
    public class GetActiveCellRuntime : ExcelRuntime
    {
        protected override void ExecuteStep(ExecuteArgs args)
        {
            var client = args.SessionName;
            var binder = (GetActiveCellBinder)args.Binder;

            ExcelAction.CheckForExcelInstallation();

            ExcelBase excel = null;

            // Each case validates exactly the variables that the matching case of the second
            // switch later updates, so the two switches must be kept in step when a mode is added
            // or changed.
            switch (binder.CellTypeMode)
            {
                case CellType.Reference:
                    {
                        ValidateVariable(binder.RResultCellReference);

                        break;
                    }
                case CellType.Position:
                    {
                        ValidateVariable(binder.RResultCellRow);
                        ValidateVariable(binder.RResultCellColumn);

                        break;
                    }
                case CellType.ReferenceRange:
                    {
                        ValidateVariable(binder.RResultCellLeft);
                        ValidateVariable(binder.RResultCellRight);

                        break;
                    }
                case CellType.PositionRange:
                    {
                        ValidateVariable(binder.RResultCellLeftRow);
                        ValidateVariable(binder.RResultCellLeftColumn);
                        ValidateVariable(binder.RResultCellRightRow);
                        ValidateVariable(binder.RResultCellRightColumn);

                        break;
                    }
            }

            // Client mode opens a workbook from the binder; otherwise the named session is cast
            // with as, which gives null for a session that is not an ExcelBase.
            if (binder.ResourceTypeConnection == ResourceTypeConnection.Client)
            {
                excel = GetExcelBaseClient(binder);
            }
            else
            {
                excel = this.GetSession(client) as ExcelBase;
            }

            Progress = 60;

            switch (binder.CellTypeMode)
            {
                case CellType.Reference:
                    {
                        this.Log(R.ActivityGetActivatCellReference, binder.RResultCellReference);

                        UpdateVariable(binder.RResultCellReference, excel.GetActivateCellByReference());

                        break;
                    }
                case CellType.Position:
                    {
                        this.Log(R.ActivityGetActivatCellPosition, binder.RResultCellRow, binder.RResultCellColumn);

                        // Row and column are fetched by two separate calls and stored in the two
                        // variables in that order.
                        UpdateVariable(binder.RResultCellRow, excel.GetActivateCellRowByPosition());
                        UpdateVariable(binder.RResultCellColumn, excel.GetActivateCellColumnByPosition());

                        break;
                    }
                case CellType.ReferenceRange:
                    {
                        this.Log(R.ActivityGetActivatRangeReference, binder.RResultCellLeft, binder.RResultCellRight);

                        // The upper-left reference goes to RResultCellLeft and the lower-right
                        // reference to RResultCellRight.
                        UpdateVariable(binder.RResultCellLeft, excel.GetActivateUpplerLeftCellByReference());
                        UpdateVariable(binder.RResultCellRight, excel.GetActivateLowerRightCellByReference());

                        break;
                    }
                case CellType.PositionRange:
                    {
                        this.Log(R.ActivityGetActivatRangePosition, binder.RResultCellLeftRow, binder.RResultCellLeftColumn, binder.RResultCellRightRow, binder.RResultCellRightColumn);

                        // The four corner numbers are stored as upper-left row, upper-left column,
                        // lower-right row, lower-right column, the same order in which they were
                        // validated.
                        UpdateVariable(binder.RResultCellLeftRow, excel.GetActivateUpplerLeftCellRowByPosition());
                        UpdateVariable(binder.RResultCellLeftColumn, excel.GetActivateUpplerLeftCellColumnByPosition());
                        UpdateVariable(binder.RResultCellRightRow, excel.GetActivateLowerRightCellRowByPosition());
                        UpdateVariable(binder.RResultCellRightColumn, excel.GetActivateLowerRightCellColumnByPosition());

                        break;
                    }
            }

            // Only client mode closes the workbook; a named session stays open.
            if (binder.ResourceTypeConnection == ResourceTypeConnection.Client)
            {
                CloseExcelClientBase(excel, binder);
            }

            Progress = 90;
        }
    }
}
