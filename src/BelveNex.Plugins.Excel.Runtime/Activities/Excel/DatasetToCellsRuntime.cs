/*
 * Writes the first table of a dataset variable into a worksheet, starting at a chosen cell, with
 * one SetCellByPosition call per cell. The start cell is either a cell reference, which the client
 * converts into a row and column, or row and column numbers taken directly from the binder. An
 * optional header row of column captions is written first and moves the data down by one row. The
 * Excel client is opened locally or taken from the named session, and only a local client is
 * closed afterwards.
 */
namespace BelveNex.Plugins.Excel.Runtime.Activities.Excel
{
    using System;
    using BelveNex.Plugins.Excel.Actions;
    using BelveNex.Plugins.Excel.Activities.Excel;
    using BelveNex.Plugins.Excel.Binders.Excel;
    using BelveNex.Plugins.Runtime;
    using BelveNex.Resources.Plugins.Excel;

    [ActivityRuntime(Executes = typeof(DatasetToCellsActivity))]
    public class DatasetToCellsRuntime : ExcelRuntime
    {
        protected override void ExecuteStep(ExecuteArgs args)
        {
            var sessionName = args.SessionName;
            var binder = (DatasetToCellsBinder)args.Binder;

            ExcelAction.CheckForExcelInstallation();

            String rDataset = binder.RDataset;
            String worksheet = binder.Worksheet;
            // RWorksheet replaces Worksheet only when a specific sheet is requested.
            var specific = binder.TypeWorksheet == WorksheetType.Specific;
            if (specific) worksheet = binder.RWorksheet;
            var excel = binder.ResourceTypeConnection == ResourceTypeConnection.Local ?
                        GetExcelBaseClient(binder) :
                        GetSession(sessionName) as ExcelBase;

            Progress = 60;

            Int32 newStartRow = 0;
            Int32 newStartColumn = 0;

            Log(R.ActivityDatasetTocellReference, rDataset);
            try
            {
                switch (binder.CellTypeMode)
                {
                    case CellTypeMini.Reference:
                        var rcell = binder.RResultStartCell;
                        // The reference is turned into numeric coordinates so that both modes
                        // share the position-based write loop below.
                        newStartRow = excel.GetStartRow(rcell, worksheet, specific);
                        newStartColumn = excel.GetStartColumn(rcell, worksheet, specific);
                        break;
                    case CellTypeMini.Position:
                        newStartRow = binder.RResultStartRow;
                        newStartColumn = binder.RResultStartColumn;
                        break;
                }

                // If the dataset variable does not exist, nothing is written and the step still
                // ends normally.
                if (VariableExists(rDataset))
                {
                    // Only Tables[0] is written; any further tables in the dataset are ignored.
                    var myDataTable = Runtime.Callback.GetDataset(rDataset).Tables[0];
                    if (binder.ColumnName)
                    {
                        var newStartColumn1 = newStartColumn;
                        foreach (System.Data.DataColumn datacolumn in myDataTable.Columns)
                        {
                            excel.SetCellByPosition(datacolumn.Caption, newStartRow, newStartColumn1, worksheet, specific);
                            newStartColumn1++;
                        }
                        // Example: a start of row 3, column 2 with captions A and B writes A at
                        // (3,2) and B at (3,3), and data row 0 then starts at row 4.
                        newStartRow++;
                    }
                    for (var i = 0; i < myDataTable.Rows.Count; i++)
                    {
                        var currow = myDataTable.Rows[i];
                        for (var j = 0; j < currow.ItemArray.Length; j++)
                        {
                            var value = ConvertResultObjectToString(currow.ItemArray[j]);
                            // Item j of table row i lands at (newStartRow + i, newStartColumn + j)
                            // after ConvertResultObjectToString turns it into text.
                            excel.SetCellByPosition(value, newStartRow + i, newStartColumn + j, worksheet, specific);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A local workbook is closed before the error is raised; a session workbook is
                // left open.
                if (binder.ResourceTypeConnection == ResourceTypeConnection.Local) excel.CloseWorkBook(new ExcelClosingConstructs());
                Muffle(() => throw new ActivityException(ExcelError.CellWriteException, ex.Message));
            }

            if (binder.ResourceTypeConnection == ResourceTypeConnection.Local)
            {
                CloseExcelClientBase(excel, binder);
            }

            Progress = 90;
        }
    }
}
