/*
 * Writes to Excel cells for one activity step in one of three modes chosen by SetterType: a single
 * value (or clearing one cell), the first table of a stored dataset written cell by cell, or list
 * text handed to the client in a ListTextConstructs object. The client is either built from the
 * binder for this step or taken from the platform session by name. Each mode has its own try
 * block, whose catch closes a non-shared workbook before passing an ActivityException to Muffle.
 * At the end of the step a non-shared client is closed with CloseExcelClientBase.
 */
using BelveNex.Plugins.Excel.Actions;
using BelveNex.Plugins.Excel.Activities.ExcelNative;
using BelveNex.Plugins.Excel.Binders.ExcelNative;
using BelveNex.Plugins.Excel.ExcelClient;
using BelveNex.Plugins.Runtime;
using BelveNex.Plugins.Types;
using BelveNex.Resources.Plugins.Excel;
using System;
using System.Data;

namespace BelveNex.Plugins.Excel.Runtime.Activities.ExcelNative
{
    [ActivityRuntime(Executes = typeof(SetCellNativeActivity))]
    public class SetCellNativeRuntime : ExcelNativeRuntime
    {
        /// <summary>
        /// 執行動作
        /// </summary>
        /// <param name="args"></param>
        protected override void ExecuteStep(ExecuteArgs args)
        {
            //取得應用程式Session
            var sessionName = args.SessionName;
            //取得動作自訂類型物件資料
            var binder = (SetCellNativeBinder)args.Binder;
            var value = binder.ResultNewValue;
            // clear is true only in Value mode with a null or empty new value; the Set call then
            // receives clear as true, and the log uses the clear-contents message instead of the
            // value.
            var clear = binder.SetterType == SetterType.Value && string.IsNullOrEmpty(value);
            // dataset and text are filled only for their own setter type and stay empty otherwise.
            var dataset = binder.SetterType == SetterType.Dataset ? binder.RDataset : string.Empty;
            var text = binder.SetterType == SetterType.List ? binder.RContentText : string.Empty;
            bool specifiedWorksheet = false;
            if(binder.TypeWorksheet == WorksheetType.Specific)
            {
                specifiedWorksheet = true;
            }
            var worksheet = binder.Worksheet;
            //建立操作類別
            var nativeClient = binder.ResourceTypeConnection == ResourceTypeConnection.NonShared ? GetExcelBaseClient(binder) :
                GetSession(sessionName) as ExcelNativeClient;
            Progress = 60;
            // The three SetterType checks are separate ifs, but SetterType holds one value, so
            // only one block runs per step.
            if (binder.SetterType == SetterType.Value)//單值
            {
                try
                {
                    switch (binder.CellTypeMode)
                    {
                        case CellTypeMini.Reference:
                            if (!clear)
                            {
                                Log(R.ActivitySetCellReference, binder.ResultNewValue, binder.ResultCellReference);
                            }
                            else
                            {
                                Log(R.ActivitySetCellReferenceCleareContents, binder.ResultCellReference);
                            }
                            nativeClient.SetCellByReference(value, binder.RResultCellReference, worksheet, specifiedWorksheet, clear);
                            break;
                        case CellTypeMini.Position:
                            if (!clear)
                            {
                                Log(R.ActivitySetCellPosition, binder.ResultNewValue, binder.ResultCellRow, binder.ResultCellColumn);
                            }
                            else
                            {
                                Log(R.ActivitySetCellPositionClearContetns, binder.ResultCellRow, binder.ResultCellColumn);
                            }
                            nativeClient.SetCellByPosition(value, binder.RResultCellRow, binder.RResultCellColumn, worksheet, specifiedWorksheet, clear);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    if (binder.ResourceTypeConnection == ResourceTypeConnection.NonShared) nativeClient.CloseWorkBook(new ExcelClosingConstructs());
                    //攔截例外
                    Muffle(() => throw new ActivityException(ExcelError.ExportExcelFail, ex.Message));
                }
            }
            if (binder.SetterType == SetterType.Dataset)//集合
            {
                Log(R.ActivityDatasetTocellReference, dataset);
                // startRow and startColumn stay 0 if CellTypeMode matches neither case below.
                int startRow = 0;
                int startColumn = 0;
                try
                {
                    switch (binder.CellTypeMode)
                    {
                        case CellTypeMini.Reference:
                            var start = binder.RResultStartCell;
                            // The client converts the start cell reference into numeric row and
                            // column values, so the loop below can address every cell by position.
                            startRow = nativeClient.GetStartRow(start, worksheet, specifiedWorksheet);
                            startColumn = nativeClient.GetStartColumn(start, worksheet, specifiedWorksheet);
                            break;
                        case CellTypeMini.Position:
                            startRow = binder.RResultStartRow;
                            startColumn = binder.RResultStartColumn;
                            break;
                    }
                    // If no variable with this dataset name exists, nothing is written and no
                    // error is raised here.
                    if (VariableExists(dataset))
                    {
                        // Only the first table of the stored dataset is written.
                        DataTable table = Runtime.Callback.GetDataset(dataset).Tables[0];

                        // With ColumnName set, each column caption, with its double quotes
                        // removed, is written along startRow beginning at startColumn; startRow
                        // then moves down one so the data lands below the header.
                        if (binder.ColumnName)
                        {
                            int cols = startColumn;
                            foreach (DataColumn column in table.Columns)
                            {
                                string headername = column.Caption;
                                if (headername.Contains("\"")) headername = headername.Replace("\"", string.Empty);
                                nativeClient.SetCellByPosition(headername, startRow, cols, worksheet, specifiedWorksheet, false);
                                cols++;
                            }
                            startRow++;
                        }
                        // Table row i, column j goes to cell (startRow + i, startColumn + j). For
                        // example, starting at row 3, column 2 with headers and two columns, the
                        // header fills (3,2) and (3,3) and the first data row fills (4,2) and
                        // (4,3). Each value is converted to text by ConvertResultObjectToString
                        // before it is written.
                        for (int i = 0; i < table.Rows.Count; i++)
                        {
                            DataRow row = table.Rows[i];
                            for (int j = 0; j < row.ItemArray.Length; j++)
                            {
                                string cellValue = ConvertResultObjectToString(row.ItemArray[j]);
                                nativeClient.SetCellByPosition(cellValue, startRow + i, startColumn + j, worksheet, specifiedWorksheet, false);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (binder.ResourceTypeConnection == ResourceTypeConnection.NonShared) nativeClient.CloseWorkBook(new ExcelClosingConstructs());
                    //攔截例外
                    Muffle(() => throw new ActivityException(ExcelError.ExportExcelFail, ex.Message));
                }
            }
            if (binder.SetterType == SetterType.List)//清單
            {
                try
                {
                    // All list settings are gathered into one ListTextConstructs object and
                    // written with a single SetCellByListReference call; reference mode fills
                    // CellReference, while position mode fills Row and Column from the start row
                    // and column.
                    ListTextConstructs listTextConstructs = new ListTextConstructs
                    {
                        Text = text,
                        CellTypeMini = binder.CellTypeMode
                    };
                    switch (binder.CellTypeMode)
                    {
                        case CellTypeMini.Reference:
                            Log(R.ActivitySetCellList, binder.ContentText, binder.ResultCellReference);
                            listTextConstructs.CellReference = binder.RResultCellReference;
                            break;
                        case CellTypeMini.Position:
                            listTextConstructs.Row = binder.RResultStartRow;
                            listTextConstructs.Column = binder.RResultStartColumn;
                            Log(R.ListwritePosition, binder.ContentText, binder.RResultStartRow, binder.RResultStartColumn);
                            break;
                    }
                    listTextConstructs.DelimiterType = binder.DelimiterType;
                    // CustomDelimiter is assigned only for DelimiterType.Custom and is left unset
                    // for the other delimiter types.
                    if (binder.DelimiterType == DelimiterType.Custom)
                    {
                        listTextConstructs.CustomDelimiter = binder.RCustomDelimiter;
                    }
                    listTextConstructs.ListTravers = binder.ListTravers;
                    listTextConstructs.Worksheet =  worksheet;
                    listTextConstructs.Specific = specifiedWorksheet;
                    //寫入清單
                    nativeClient.SetCellByListReference(listTextConstructs);
                }
                catch (Exception ex)
                {
                    // As in the other modes, a non-shared workbook is closed before the error is
                    // passed to Muffle.
                    if (binder.ResourceTypeConnection == ResourceTypeConnection.NonShared) nativeClient.CloseWorkBook(new ExcelClosingConstructs());
                    //攔截例外
                    Muffle(() => throw new ActivityException(ExcelError.ExportExcelFail, ex.Message));
                }
            }
            //非共用時關閉Excel
            if (binder.ResourceTypeConnection == ResourceTypeConnection.NonShared)
            {
                // This is reached after whichever mode ran, and after a catch block if Muffle
                // returns, but it closes only a client this step built itself.
                CloseExcelClientBase(nativeClient, binder);
            }
            Progress = 90;
        }
    }
}
