/*
 * Reads Excel cell data for one activity step: either a single cell value is saved to a variable,
 * or a rectangular range is loaded into a DataSet that is stored under a dataset name. The binder
 * chooses the mode and the worksheet. It also decides whether the client is built for this step
 * alone or fetched from the platform session, and the client does the actual reading. In the two
 * dataset modes the header source is settled first and columns are added to the DataSet, and then
 * the client fills rows into that same DataSet. On failure a non-shared workbook is closed before
 * the error goes to Muffle, and after the try block a non-shared client is also passed to
 * CloseExcelClientBase.
 */
using BelveNex.Plugins.Excel.Actions;
using BelveNex.Plugins.Excel.Activities.ExcelNative;
using BelveNex.Plugins.Excel.Binders.ExcelNative;
using BelveNex.Plugins.Excel.ExcelClient;
using BelveNex.Plugins.Runtime;
using BelveNex.Plugins.Types;
using BelveNex.Resources.Plugins.Excel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelveNex.Plugins.Excel.Runtime.Activities.ExcelNative
{
    /// <summary>
    /// The attribute ties this runtime to GetCellNativeActivity, and all of its work happens in the
    /// ExecuteStep override below.
    /// </summary>
    [ActivityRuntime(Executes = typeof(GetCellNativeActivity))]
    public class GetCellNativeRuntime : ExcelNativeRuntime
    {
        /// <summary>
        /// 執行動作
        /// </summary>
        /// <param name="args"></param>
        protected override void ExecuteStep(ExecuteArgs args)
        {
            var sessionName = args.SessionName;
            //取得動作自訂類型物件資料
            var binder = (GetCellNativeBinder)args.Binder;
            //建立操作類別
            ExcelNativeClient nativeClient = null;
            // variable and datasetName stay empty unless their mode is chosen: variable is filled
            // only for the two single-cell modes, and datasetName only for the two dataset modes.
            var variable = string.Empty;
            var datasetName = string.Empty;
            if ((binder.CellTypeMode == CellType.Reference) || (binder.CellTypeMode == CellType.Position))
            {
                variable = binder.RResultWorksheetVariable;
            }
            if ((binder.CellTypeMode == CellType.ReferenceDataset) || (binder.CellTypeMode == CellType.PositionDataset))
            {
                datasetName = binder.RDataset;
            }
            // specifiedWorksheet is true only for WorksheetType.Specific, and it is passed
            // together with worksheet to the client's read calls.
            bool specifiedWorksheet = false;
            if (binder.TypeWorksheet == WorksheetType.Specific)
            {
                specifiedWorksheet = true;
            }
            var worksheet = binder.Worksheet;

            // A non-shared client is built from the binder and is closed by this step, while a
            // session client is looked up by name and is not closed here.
            if (binder.ResourceTypeConnection == ResourceTypeConnection.NonShared)
            {
                //建立非共用的Excel
                nativeClient = GetExcelBaseClient(binder);
            }
            else
            {
                //從平台中取得已建立連線的Excel
                nativeClient = GetSession(sessionName) as ExcelNativeClient;
            }
            // Progress is set to 60 once the client is ready and to 90 after the reading is done.
            Progress = 60;
            try
            {
                switch (binder.CellTypeMode)
                {
                    case CellType.Reference:
                        Log(R.ActivitygetCellReference, binder.RResultCellReference, variable);
                        // The cell is read using binder.CellValueType, and the result replaces the
                        // value of the variable named by RResultWorksheetVariable.
                        var valueByReference = nativeClient.GetCellByReference(binder.RResultCellReference, worksheet, specifiedWorksheet, binder.CellValueType);
                        //回寫變數結果
                        UpdateVariable(variable, valueByReference);
                        break;
                    case CellType.Position:
                        Log(R.ActivityGetCellPosition, binder.ResultCellRow, binder.ResultCellColumn, variable);
                        // Same as the reference case, except that the cell is addressed by its
                        // resolved row and column numbers.
                        var valueByPosition = nativeClient.GetCellByPosition(binder.RResultCellRow, binder.RResultCellColumn, worksheet, specifiedWorksheet, binder.CellValueType);
                        //回寫變數結果
                        UpdateVariable(variable, valueByPosition);
                        break;
                    case CellType.ReferenceDataset:
                        //生成Dataset物件
                        DataSet dataSet = new DataSet();
                        //存取欄位用
                        List<string> name_column = new List<string>();
                        //開始位置(字串)
                        var reference_X = binder.RResultStartCell;
                        // reference_Y is the end cell of the range: it comes from RResultEndCell,
                        // or, when LastCellAuto is set, from whatever GetLastCellByReference
                        // reports as the worksheet's last cell.
                        var reference_Y = string.Empty;
                        Log(R.ActivityCellToDatasetReference, datasetName);
                        //結束及起始行列數
                        int ret_startRow = 1;
                        // These row and column numbers keep their default of 1 unless
                        // FirstRowColumn is set, because only that path converts the start and end
                        // references into numbers.
                        int ret_endRow = 1;
                        int ret_startColumn = 1;
                        int ret_endColumn = 1;
                        if (!binder.LastCellAuto)
                        {
                            //取得結束位置(字串)
                            reference_Y = binder.RResultEndCell;
                        }
                        else
                        {
                            //取得Excel最後行列位置
                            reference_Y = nativeClient.GetLastCellByReference(worksheet, specifiedWorksheet);
                        }

                        // Without FirstRowColumn the client supplies the column names for the
                        // range, and every row in the range is later read as data.
                        if (!binder.FirstRowColumn)
                        {
                            //取得Excel欄位名稱
                            name_column = nativeClient.GetCellColumnByReference(reference_X, reference_Y, worksheet, specifiedWorksheet);
                            foreach (string column in name_column)
                            {
                                dataSet.Columns.Add(column);

                            }
                        }
                        else
                        {
                            List<string> rc_X = new List<string>();
                            List<string> rc_Y = new List<string>();
                            // Element 0 of each returned list is used as the row and element 1 as
                            // the column; Convert.ToInt32 throws on non-numeric text, and that
                            // exception is handled by the catch block below.
                            rc_X = nativeClient.GetCellRowColumFromRange(reference_X);
                            rc_Y = nativeClient.GetCellRowColumFromRange(reference_Y);
                            ret_startRow = Convert.ToInt32(rc_X[0]);
                            ret_endRow = Convert.ToInt32(rc_Y[0]);
                            ret_startColumn = Convert.ToInt32(rc_X[1]);
                            ret_endColumn = Convert.ToInt32(rc_Y[1]);
                            //同一行
                            if (ret_startColumn == ret_endColumn)
                            {
                                //取得Excel第一格內容作為欄位名稱
                                var column_value = nativeClient.GetCellByPosition(ret_startRow, ret_startColumn, worksheet, specifiedWorksheet, binder.CellValueType);
                                // When the range is a single column, the first cell's value, read
                                // with CellValueType, becomes the only column name.
                                dataSet.Columns.Add(column_value);
                            }
                            else//不同行
                            {
                                //取得Excel第一行欄位內容
                                name_column = nativeClient.GetCellColumnValueByPostion(ret_startRow, ret_startRow, ret_startColumn, ret_endColumn, worksheet, specifiedWorksheet);
                                // The header is read as the row range from ret_startRow to
                                // ret_startRow, so only the first row is returned, and each
                                // returned string is split into field names by ParseLine.
                                foreach (string column in name_column)//迴圈為每行值
                                {
                                    var columnName = nativeClient.ParseLine(column).ToList();
                                    //判斷最後個是否為Empty，是的話移除
                                    if (string.IsNullOrEmpty(columnName[columnName.Count - 1]))
                                    {
                                        // Only the last field is checked, so a trailing empty
                                        // entry does not become an extra column, but empty names
                                        // elsewhere still become columns.
                                        columnName.RemoveAt(columnName.Count - 1);
                                    }
                                    foreach (var name in columnName)
                                    {
                                        dataSet.Columns.Add(name);

                                    }
                                }
                            }
                        }

                        // When the first row supplied the headers, data starts one row lower; for
                        // example, a range parsed as rows 1 to 10 reads rows 2 to 10 into the
                        // DataSet that already holds the columns.
                        if (!binder.FirstRowColumn)
                        {
                            //取得Excel欄位內容
                            dataSet = nativeClient.GetCellColumnValueByReference(reference_X, reference_Y, worksheet, specifiedWorksheet, dataSet);
                        }
                        else
                        {
                            //取得Excel欄位內容
                            dataSet = nativeClient.GetCellColumnValueByPostion((ret_startRow + 1), ret_endRow, ret_startColumn, ret_endColumn, worksheet, specifiedWorksheet, dataSet);
                        }
                        //回寫Dataset值
                        CreateDataset(datasetName, dataSet);
                        break;
                    case CellType.PositionDataset:
                        //生成Dataset物件
                        DataSet positionDataSet = new DataSet();
                        List<string> column_list = new List<string>();
                        Log(R.ActivityCellToDatasetReference, datasetName);
                        //開始行列數
                        var StartRow = binder.RResultStartRow;
                        // EndRow and EndColumn default to 1. They are replaced either by the
                        // binder's end row and column or, with LastCellAuto, by the client's last
                        // row and column strings converted with Convert.ToInt32.
                        var EndRow = 1;
                        var StartColumn = binder.RResultStartColumn;
                        var EndColumn = 1;
                        if (!binder.LastCellAuto)
                        {
                            EndRow = binder.RResultEndRow;
                            EndColumn = binder.RResultEndColumn;
                        }
                        else
                        {
                            //取得Excel最後行列位置
                            string LastCellRow = nativeClient.GetLastCellRowByPosition(worksheet, specifiedWorksheet);
                            string LastCellColumn = nativeClient.GetLastCellColumnByPosition(worksheet, specifiedWorksheet);
                            EndRow = Convert.ToInt32(LastCellRow);
                            EndColumn = Convert.ToInt32(LastCellColumn);
                        }

                        // Header handling mirrors the reference dataset case, but it uses row and
                        // column numbers throughout, so no reference has to be parsed.
                        if (!binder.FirstRowColumn)
                        {
                            //取得Excel欄位內容
                            column_list = nativeClient.GetCellColumnByPosition(StartRow, EndRow, StartColumn, EndColumn, worksheet, specifiedWorksheet);
                            foreach (string column in column_list)
                            {
                                positionDataSet.Columns.Add(column);
                            }
                        }
                        else
                        {
                            if (StartColumn == EndColumn)
                            {
                                //取得Excel第一格內容作為欄位名稱
                                var column_value = nativeClient.GetCellByPosition(StartRow, StartColumn, worksheet, specifiedWorksheet, binder.CellValueType);
                                positionDataSet.Columns.Add(column_value);
                            }
                            else
                            {
                                //取得Excel第一行欄位內容
                                column_list = nativeClient.GetCellColumnValueByPostion(StartRow, StartRow, StartColumn, EndColumn, worksheet, specifiedWorksheet);
                                foreach (string column in column_list)//迴圈為每行值
                                {
                                    var columnName = nativeClient.ParseLine(column).ToList();
                                    //判斷最後個是否為Empty，是的話移除
                                    if (string.IsNullOrEmpty(columnName[columnName.Count - 1]))
                                    {
                                        columnName.RemoveAt(columnName.Count - 1);
                                    }
                                    foreach (var name in columnName)
                                    {
                                        positionDataSet.Columns.Add(name);

                                    }
                                }
                            }
                        }

                        // With headers taken from StartRow, data starts at StartRow + 1; for
                        // example, StartRow 3 and EndRow 8 reads rows 4 to 8, while without
                        // headers all of rows 3 to 8 are data.
                        if (!binder.FirstRowColumn)
                        {
                            //取得Excel欄位內容
                            positionDataSet = nativeClient.GetCellColumnValueByPostion(StartRow, EndRow, StartColumn, EndColumn, worksheet, specifiedWorksheet, positionDataSet);
                        }
                        else
                        {
                            //取得Excel欄位內容
                            positionDataSet = nativeClient.GetCellColumnValueByPostion((StartRow + 1), EndRow, StartColumn, EndColumn, worksheet, specifiedWorksheet, positionDataSet);
                        }
                        //回寫Dataset值
                        CreateDataset(datasetName, positionDataSet);
                        break;
                }
            }
            catch (Exception ex)
            {
                // A non-shared workbook is closed before the ActivityException carrying the
                // original message is handed to Muffle, so a failed read does not leave that
                // instance open; a session client is not closed in this block.
                if (binder.ResourceTypeConnection == ResourceTypeConnection.NonShared) nativeClient.CloseWorkBook(new ExcelClosingConstructs());
                //攔截例外
                Muffle(() => throw new ActivityException(ExcelError.ExportExcelFail, ex.Message));
            }
            // This is reached after the catch block whenever Muffle returns, and it releases only
            // a client that this step built itself.
            if (binder.ResourceTypeConnection == ResourceTypeConnection.NonShared)
            {
                CloseExcelClientBase(nativeClient, binder);
            }
            Progress = 90;
        }
    }
}
