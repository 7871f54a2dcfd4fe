/*
 * Reads a rectangular block of worksheet cells into a new dataset variable. The binder chooses
 * three things: the worksheet, whether the Excel client is opened locally or fetched by session
 * name, and whether the block is bounded by start/end cell references or by row and column
 * numbers. Both modes run the same two phases. First the client returns header names, which become
 * the table's columns. Then it returns rows as string arrays, which are added to that table before
 * it is stored under the dataset name. A locally opened client is closed at the end, and a session
 * client is left open.
 */
namespace BelveNex.Plugins.Excel.Runtime.Activities.Excel
{
    using System;
    using BelveNex.Plugins.Excel.Actions;
    using BelveNex.Plugins.Excel.Activities.Excel;
    using BelveNex.Plugins.Excel.Binders.Excel;
    using BelveNex.Plugins.Runtime;
    using BelveNex.Plugins.Types;
    using BelveNex.Resources.Plugins.Excel;

    [ActivityRuntime(Executes = typeof(CellsToDatasetActivity))]
    public class CellsToDatasetRuntime : ExcelRuntime
    {
        protected override void ExecuteStep(ExecuteArgs args)
        {
            var sessionName = args.SessionName;
            // The binder must be a CellsToDatasetBinder; any other binder type makes this cast
            // throw before any Excel work starts.
            var binder = (CellsToDatasetBinder)args.Binder;

            ExcelAction.CheckForExcelInstallation();

            // The default worksheet name is kept unless a specific sheet is requested, in which
            // case RWorksheet replaces it and the flag is passed to every client call.
            var specificWorksheet = false;
            var worksheet = binder.Worksheet;
            if (binder.TypeWorksheet == WorksheetType.Specific)
            {
                specificWorksheet = true;
                worksheet = binder.RWorksheet;
            }
            var rDataset = binder.RDataset;
            ExcelBase excel = null;
            // A local connection opens its own client from the binder settings; otherwise the
            // session object is cast with as, which yields null if it is not an ExcelBase.
            if (binder.ResourceTypeConnection == ResourceTypeConnection.Local)
            {
                excel = GetExcelBaseClient(binder);
            }  
            else
            {
                excel = GetSession(sessionName) as ExcelBase;
            }

            Progress = 60;

            try
            {
                switch (binder.CellTypeMode)
                {
                    case CellTypeMini.Reference:
                        // Table Generation
                        var tableReference = new DataSet(Array.Empty<string>());
                        var columnsR = new System.Collections.Generic.List<string>();

                        // Parameterization
                        var cellsStart = binder.RResultStartCell;
                        var cellsEnd = binder.RResultEndCell;

                        Log(R.ActivityCellToDatasetReference, rDataset);

                        // Headers Get
                        columnsR = excel.GetCellColumnByReference(cellsStart, cellsEnd, worksheet, specificWorksheet);
                        // Columns are added before any row, because every row below is built with
                        // CreateRow on this same table; the header order is the order row arrays
                        // are matched against.
                        foreach (var columnName in columnsR)
                        {
                            tableReference.Columns.Add(columnName);
                        }

                        // Rows Get
                        var rowsR = new System.Collections.Generic.List<string[]>();
                        rowsR = excel.GetCellColumnValueByReference(cellsStart, cellsEnd, worksheet, specificWorksheet);
                        // Each string array is passed to CreateRow and added in the order the
                        // client returned it, so with headers [Name, Age] a row ["Ann", "30"]
                        // fills Name then Age.
                        foreach (string[] rowData in rowsR)
                        {
                            tableReference.Rows.Add(tableReference.CreateRow(rowData));
                        }

                        // Create Dataset
                        CreateDataset(rDataset, tableReference);
                        break;

                    case CellTypeMini.Position:
                        // Table Generation
                        var tablePosition = new DataSet(Array.Empty<string>());
                        var columnsP = new System.Collections.Generic.List<string>();
                        Log(R.ActivityCellToDatasetReference, rDataset);

                        // Parmaterization
                        var rowStart = binder.RResultStartRow;
                        var rowEnd = binder.RResultEndRow;
                        var columnStart = binder.RResultStartColumn;
                        var columnEnd = binder.RResultEndColumn;

                        // Headers Get
                        columnsP = excel.GetCellColumnByPosition(rowStart, rowEnd, columnStart, columnEnd, worksheet, specificWorksheet);
                        foreach (var columnName in columnsP)
                        {
                            tablePosition.Columns.Add(columnName);
                        }

                        // Rows Get
                        var rowsP = new System.Collections.Generic.List<string[]>();
                        // Position mode reads the same header-then-rows shape, bounded by
                        // start/end row and start/end column instead of two cell references.
                        rowsP = excel.GetCellColumnValueByPostion(rowStart, rowEnd, columnStart, columnEnd, worksheet, specificWorksheet);
                        foreach (string[] rowData in rowsP)
                        {
                            tablePosition.Rows.Add(tablePosition.CreateRow(rowData));
                        }

                        // Create Dataset
                        CreateDataset(rDataset, tablePosition);
                        break;
                }
            }
            catch (Exception ex)
            {
                // For a locally opened client the workbook is closed before the error is raised,
                // so the failed read does not leave it open; a session workbook is not touched
                // here.
                if (binder.ResourceTypeConnection == ResourceTypeConnection.Local) excel.CloseWorkBook(new ExcelClosingConstructs());
                Muffle(() => throw new ActivityException(ExcelError.CellWriteException, ex.Message));
            }

            // Only a locally created client is closed; a session client stays open.
            if (binder.ResourceTypeConnection == ResourceTypeConnection.Local)
            {
                CloseExcelClientBase(excel, binder);
            }

            Progress = 90;
        }
    }
}
