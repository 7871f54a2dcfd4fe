/*
 * Reads cell contents from an Excel worksheet. A single cell, addressed by reference or by row and
 * column, goes into one workflow variable. A range, addressed by corner references or corner
 * positions, becomes a DataSet stored under the name in binder.RDataset. For ranges, column names
 * come either from ExcelBase's column lookup or, when FirstRowColumn is set, from the range's
 * first row, and in that case the data starts one row lower. The range's end is either given in
 * the binder or, when LastCellAuto is set, taken from ExcelBase's last-cell lookup. Any exception
 * during the reads is wrapped in an ActivityException after a client workbook is closed.
 */
using BelveNex.Plugins.Excel.Actions;
using BelveNex.Plugins.Excel.Activities.Excel;
using BelveNex.Plugins.Excel.Binders.Excel;
using BelveNex.Plugins.Runtime;
using BelveNex.Plugins.Types;
using BelveNex.Resources.Plugins.Excel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelveNex.Plugins.Excel.Runtime.Activities.Excel
{
    [ActivityRuntime(Executes = typeof(GetCellActivity))]
    public class GetCellRuntime : ExcelRuntime
    {
        protected override void ExecuteStep(ExecuteArgs args)
        {
            var client = args.SessionName;
            var binder = (GetCellBinder)args.Binder;

            ExcelAction.CheckForExcelInstallation();

            ExcelBase excel = null;

            // Only one of these names is filled: variable for the two single-cell modes, dataset
            // for the two range modes; the other stays empty.
            var variable = string.Empty;
            var dataset = string.Empty;

            if (binder.CellTypeMode == CellType.Reference ||
                binder.CellTypeMode == CellType.Position)
            {
                variable = binder.RResultWorksheetVariable;
            }
            if (binder.CellTypeMode == CellType.ReferenceRange ||
                binder.CellTypeMode == CellType.PositionRange)
            {
                dataset = binder.RDataset;
            }

            // isFormula is true only for WorksheetType.MacroFormula; it and worksheet go to every
            // ExcelBase read below, while formatted reaches only the two single-cell reads.
            var formatted = binder.Fomatted;
            var isFormula = false;
            if (binder.TypeWorksheet == WorksheetType.MacroFormula)
            {
                isFormula = true;
            }

            var worksheet = binder.Worksheet;

            // The connection is made before the try, so only failures during the reads are caught
            // and wrapped.
            if (binder.ResourceTypeConnection == ResourceTypeConnection.Client)
            {
                excel = GetExcelBaseClient(binder);
            }
            else
            {
                excel = this.GetSession(client) as ExcelBase;
            }

            Progress = 60;

            try
            {
                switch (binder.CellTypeMode)
                {
                    case CellType.Reference:
                        {
                            this.Log(R.ActivitygetCellReference, binder.RResultCellReference, variable);

                            // The value is read from binder.Worksheet, with formatting applied as
                            // the binder's Fomatted flag says.
                            var value = excel.GetCellByReference(binder.RResultCellReference, worksheet, isFormula, formatted);

                            UpdateVariable(variable, value);

                            break;
                        }
                    case CellType.Position:
                        {
                            this.Log(R.ActivityGetCellPosition, binder.ResultCellRow, binder.ResultCellColumn, variable);

                            var value = excel.GetCellByPosition(binder.RResultCellRow, binder.RResultCellColumn, worksheet, isFormula, formatted);

                            UpdateVariable(variable, value);

                            break;
                        }
                    case CellType.ReferenceRange:
                        {
                            DataSet ds = new DataSet();
                            List<string> columns = new List<string>();
                            List<string[]> rows = new List<string[]>();
                            // The start cell always comes from RResultStartCell; only the end cell
                            // depends on LastCellAuto.
                            var cellLeftRef = binder.RResultStartCell;
                            var cellRightRef = string.Empty;

                            this.Log(R.ActivityCellToDatasetReference, dataset);

                            // These defaults of 1 are used only on the FirstRowColumn path, where
                            // they are overwritten from the parsed corner cells.
                            var firstRow = 1;
                            var firstColumn = 1;
                            var lastRow = 1;
                            var lastColumn = 1;

                            if (!binder.LastCellAuto)
                            {
                                cellRightRef = binder.RResultEndCell;
                            }
                            else
                            {
                                cellRightRef = excel.GetLastCellByReference(worksheet, isFormula);
                            }

                            // Without FirstRowColumn, the column names come from
                            // GetCellColumnByReference, and every row of the range is later read
                            // as data.
                            if (!binder.FirstRowColumn)
                            {
                                columns = excel.GetCellColumnByReference(cellLeftRef, cellRightRef, worksheet, isFormula);
                                foreach (var col in columns)
                                {
                                    ds.Columns.Add(col);
                                }

                            }
                            else
                            {
                                List<string> firstCellRowCol = new List<string>();
                                List<string> lastCellRowCol = new List<string>();
                                // GetCellRowColumFromRange yields the row at index 0 and the
                                // column at index 1, each parsed with Convert.ToInt32; with
                                // corners at row 2, column 2 and row 5, column 4, the header is
                                // read from row 2, columns 2 to 4, and the data from rows 3 to 5.
                                firstCellRowCol = excel.GetCellRowColumFromRange(cellLeftRef);
                                lastCellRowCol = excel.GetCellRowColumFromRange(cellRightRef);

                                firstRow = Convert.ToInt32(firstCellRowCol[0]);
                                firstColumn = Convert.ToInt32(firstCellRowCol[1]);

                                lastRow = Convert.ToInt32(lastCellRowCol[0]);
                                lastColumn = Convert.ToInt32(lastCellRowCol[1]);

                                // A one-column range takes its single header from the first cell,
                                // read with formatting on, instead of from a row read.
                                if (firstColumn == lastColumn)
                                {
                                    var value = excel.GetCellByPosition(firstRow, firstColumn, worksheet, isFormula, true);

                                    ds.Columns.Add(value);
                                }
                                else
                                {
                                    // The header row is fetched as a one-row range, from firstRow
                                    // to firstRow, and each returned array supplies column names.
                                    rows = excel.GetCellColumnValueByPostion(firstRow, firstRow, firstColumn, lastColumn, worksheet, isFormula);
                                    foreach (var c in rows)
                                    {
                                        List<string> checkEmpty = null;
                                        // When the last header cell is null or empty, that one
                                        // entry is dropped before the names are added; only the
                                        // final position is checked, so an empty name elsewhere is
                                        // kept. For example, headers Id, Name and an empty third
                                        // cell give two columns.
                                        if (String.IsNullOrEmpty(c[c.Length - 1]))
                                        {
                                            checkEmpty = c.ToList();
                                            checkEmpty.RemoveAt(checkEmpty.Count - 1);
                                        }

                                        var normalizeC = checkEmpty == null ? c : checkEmpty.ToArray();
                                        foreach (var col in normalizeC)
                                        {
                                            ds.Columns.Add(col);
                                        }
                                    }
                                }
                            }

                            if (!binder.FirstRowColumn)
                            {
                                rows = excel.GetCellColumnValueByReference(cellLeftRef, cellRightRef, worksheet, isFormula);
                            }
                            else
                            {
                                // Data starts at firstRow + 1 so the header row read above is not
                                // repeated as a data row.
                                rows = excel.GetCellColumnValueByPostion(firstRow + 1, lastRow, firstColumn, lastColumn, worksheet, isFormula);
                            }

                            foreach (var row in rows)
                            {
                                // Each string array becomes one DataSet row through CreateRow, in
                                // the order ExcelBase returned them.
                                ds.Rows.Add(ds.CreateRow(row));
                            }

                            // The filled DataSet is stored under the name from binder.RDataset,
                            // which was set earlier only for range modes.
                            CreateDataset(dataset, ds);

                            break;
                        }

                    case CellType.PositionRange:
                        {
                            DataSet ds = new DataSet();
                            List<string> columns = new List<string>();

                            this.Log(R.ActivityCellToDatasetReference, dataset);

                            // Here the start row and column come straight from the binder as
                            // numbers; the end is either given or taken from the last-cell row and
                            // column lookups, converted with Convert.ToInt32.
                            var firstRow = binder.RResultStartRow;
                            var lastRow = 1;
                            var firstColumn = binder.RResultStartColumn;
                            var lastColumn = 1;

                            if (!binder.LastCellAuto)
                            {
                                lastRow = binder.RResultEndRow;
                                lastColumn = binder.RResultEndColumn;
                            }
                            else
                            {
                                var lastCellRow = excel.GetLastCellRowByPosition(worksheet, isFormula);
                                var lastCellColumn = excel.GetLastCellColumnByPosition(worksheet, isFormula);

                                lastRow = Convert.ToInt32(lastCellRow);
                                lastColumn = Convert.ToInt32(lastCellColumn);
                            }

                            // Column naming follows the ReferenceRange case, but
                            // GetCellColumnByPosition receives the four row and column bounds
                            // instead of two references.
                            if (!binder.FirstRowColumn)
                            {
                                columns = excel.GetCellColumnByPosition(firstRow, lastRow, firstColumn, lastColumn, worksheet, isFormula);
                                foreach (var col in columns)
                                {
                                    ds.Columns.Add(col);
                                }
                            }
                            else
                            {
                                if (firstColumn == lastColumn)
                                {
                                    var value = excel.GetCellByPosition(firstRow, firstColumn, worksheet, isFormula, true);
                                    ds.Columns.Add(value);
                                }
                                else
                                {
                                    List<string[]> rows = excel.GetCellColumnValueByPostion(firstRow, firstRow, firstColumn, lastColumn, worksheet, isFormula);
                                    foreach (var c in rows)
                                    {
                                        List<string> checkEmpty = null;
                                        // The same trailing-empty rule as in the reference case
                                        // applies: only a null or empty final header entry is
                                        // removed.
                                        if (String.IsNullOrEmpty(c[c.Length - 1]))
                                        {
                                            checkEmpty = c.ToList();
                                            checkEmpty.RemoveAt(checkEmpty.Count - 1);
                                        }

                                        var normalizeC = checkEmpty == null ? c : checkEmpty.ToArray();
                                        foreach (var col in normalizeC)
                                        {
                                            ds.Columns.Add(col);
                                        }
                                    }
                                }
                            }

                            List<string[]> values = new List<string[]>();
                            // Without FirstRowColumn, every row from firstRow to lastRow is data;
                            // with it, for firstRow 1 and lastRow 10, rows 2 to 10 are data.
                            if (!binder.FirstRowColumn)
                            {
                                values = excel.GetCellColumnValueByPostion(firstRow, lastRow, firstColumn, lastColumn, worksheet, isFormula);
                            }
                            else
                            {
                                values = excel.GetCellColumnValueByPostion(firstRow + 1, lastRow, firstColumn, lastColumn, worksheet, isFormula);
                            }

                            foreach (var row in values)
                            {
                                ds.Rows.Add(ds.CreateRow(row));
                            }

                            CreateDataset(dataset, ds);

                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                // In client mode, the workbook is closed with a new ExcelClosingConstructs before
                // the error is raised.
                if (binder.ResourceTypeConnection == ResourceTypeConnection.Client) excel.CloseWorkBook(new ExcelClosingConstructs());
                // The caught exception's message goes into an ActivityException coded
                // ExcelError.ActivityGetDatasetValuePosition, thrown inside a delegate handed to
                // Muffle; every mode uses that one code.
                this.Muffle(() => {
                    throw new ActivityException(ExcelError.ActivityGetDatasetValuePosition, ex.Message);
                });
            }

            // Client-mode workbooks are closed after a successful read; a named session is left
            // open.
            if (binder.ResourceTypeConnection == ResourceTypeConnection.Client)
            {
                CloseExcelClientBase(excel, binder);
            }

            Progress = 90;
        }
    }
}
