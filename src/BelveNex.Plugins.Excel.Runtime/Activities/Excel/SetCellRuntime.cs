/*
 * Writes to worksheet cells in one of three ways, chosen by the binder's setter type: a single
 * value, the first table of a dataset variable, or a delimited text list passed to the client in
 * one call. Each way runs in its own try block. In every way the target is given either as a cell
 * reference or as row and column numbers. Input fields that the chosen setter type does not use
 * are set to empty strings at the start. The client is opened locally or taken from the named
 * session; for a local client the workbook is closed on error and the client is closed at the end.
 */
namespace BelveNex.Plugins.Excel.Runtime.Activities.Excel
{
    using System;
    using System.Data;
    using BelveNex.Plugins.Excel.Actions;
    using BelveNex.Plugins.Excel.Activities.Excel;
    using BelveNex.Plugins.Excel.Binders.Excel;
    using BelveNex.Plugins.Runtime;
    using BelveNex.Plugins.Types;
    using BelveNex.Resources.Plugins.Excel;

    [ActivityRuntime(Executes = typeof(SetCellActivity))]
    public class SetCellRuntime : ExcelRuntime
    {
        protected override void ExecuteStep(ExecuteArgs args)
        {
            var sessionName = args.SessionName;
            var binder = (SetCellBinder)args.Binder;

            ExcelAction.CheckForExcelInstallation();

            // Only the field that matches SetterType keeps its bound value; for example, with
            // SetterType.Value both rDataset and rContentText become empty strings.
            var resultNewValue = binder.SetterType == SetterType.Value ? binder.ResultNewValue : string.Empty;
            var rDataset = binder.SetterType == SetterType.Dataset ? binder.RDataset : string.Empty;
            var rContentText = binder.SetterType == SetterType.DelimitedList ? binder.RContentText : string.Empty;
            // The specificWorksheet flag is passed to every client call together with the
            // worksheet name.
            var specificWorksheet = binder.TypeWorksheet == WorksheetType.Specific;
            var worksheet = binder.Worksheet;
            var excel = binder.ResourceTypeConnection == ResourceTypeConnection.Local ?
                           GetExcelBaseClient(binder) :
                           GetSession(sessionName) as ExcelBase;

            Progress = 60;

            // The three SetterType blocks are separate if statements, but SetterType holds a
            // single value, so at most one of them runs.
            if (binder.SetterType == SetterType.Value)
            {
                try
                {
                    switch (binder.CellTypeMode)
                    {
                        case CellTypeMini.Reference:
                            Log(R.ActivitySetCellReference, binder.ResultNewValue, binder.ResultCellReference);
                            excel.SetCellByReference(resultNewValue, binder.RResultCellReference, worksheet, specificWorksheet);
                            break;
                        case CellTypeMini.Position:
                            Log(R.ActivitySetCellPosition, binder.ResultNewValue, binder.ResultCellRow, binder.ResultCellColumn);
                            excel.SetCellByPosition(resultNewValue, binder.RResultCellRow, binder.RResultCellColumn, worksheet, specificWorksheet);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    if (binder.ResourceTypeConnection == ResourceTypeConnection.Local) excel.CloseWorkBook(new ExcelClosingConstructs());
                    Muffle(() => throw new ActivityException(ExcelError.CellWriteException, ex.Message));
                }
            }

            if (binder.SetterType == SetterType.Dataset)
            {
                Log(R.ActivityDatasetTocellReference, rDataset);
                // The start coordinates stay 0 when CellTypeMode matches neither case.
                Int32 newStartRow = 0;
                Int32 newStartColumn = 0;
                try
                {
                    switch (binder.CellTypeMode)
                    {
                        case CellTypeMini.Reference:
                            var rcell = binder.RResultStartCell;
                            // The reference is converted to a row and column so that the dataset
                            // loop below can write purely by position.
                            newStartRow = excel.GetStartRow(rcell, worksheet, specificWorksheet);
                            newStartColumn = excel.GetStartColumn(rcell, worksheet, specificWorksheet);
                            break;
                        case CellTypeMini.Position:
                            newStartRow = binder.RResultStartRow;
                            newStartColumn = binder.RResultStartColumn;
                            break;
                    }
                    // A missing dataset variable means nothing is written in this branch.
                    if (VariableExists(rDataset))
                    {
                        // Only the first table of the dataset is written.
                        var myDataTable = Runtime.Callback.GetDataset(rDataset).Tables[0];
                        if (binder.ColumnName)
                        {
                            var newStartColumn1 = newStartColumn;
                            foreach (DataColumn datacolumn in myDataTable.Columns)
                            {
                                var caption = datacolumn.Caption;
                                // Double quotes are removed from header captions only, so a
                                // caption He said "hi" is written as He said hi; data values below
                                // are written as converted, without this stripping.
                                if (caption.Contains("\""))
                                    caption = caption.Replace("\"", string.Empty);
                                excel.SetCellByPosition(caption, newStartRow, newStartColumn1, worksheet, specificWorksheet);
                                newStartColumn1++;
                            }
                            // After the header row, data starts one row lower; with a start of
                            // (2,1), row 0 of the data goes to row 3.
                            newStartRow++;
                        }
                        for (var i = 0; i < myDataTable.Rows.Count; i++)
                        {
                            var currow = myDataTable.Rows[i];
                            for (var j = 0; j < currow.ItemArray.Length; j++)
                            {
                                var value = ConvertResultObjectToString(currow.ItemArray[j]);
                                // Item j of table row i goes to (newStartRow + i, newStartColumn +
                                // j); for example, i = 1 and j = 2 from a start of (3,1) writes to
                                // (4,3).
                                excel.SetCellByPosition(value, newStartRow + i, newStartColumn + j, worksheet, specificWorksheet);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (binder.ResourceTypeConnection == ResourceTypeConnection.Local) excel.CloseWorkBook(new ExcelClosingConstructs());
                    Muffle(() => throw new ActivityException(ExcelError.CellWriteException, ex.Message));
                }
            }

            if (binder.SetterType == SetterType.DelimitedList)
            {
                try
                {
                    // All list-write settings are gathered into one ListTextConstructs object,
                    // which the client receives in a single SetCellByListReference call.
                    ListTextConstructs listText = new ListTextConstructs()
                    {
                        Text = rContentText,
                        CellTypeMini = binder.CellTypeMode
                    };
                    switch (binder.CellTypeMode)
                    {
                        case CellTypeMini.Reference:
                            Log(R.ActivitySetCellList, binder.ContentText, binder.ResultCellReference);
                            listText.CellReference = binder.RResultCellReference;
                            break;
                        case CellTypeMini.Position:
                            // Position mode places the list from the start row and start column
                            // fields, not from the single-cell row and column fields that the
                            // value setter uses.
                            listText.Row = binder.RResultStartRow;
                            listText.Column = binder.RResultStartColumn;
                            Log(R.ListwritePosition, binder.ContentText, binder.RResultStartRow, binder.RResultStartColumn);
                            break;
                    }
                    listText.DelimiterType = binder.DelimiterType;
                    // CustomDelimiter is set only for the Custom delimiter type; for other types
                    // it keeps its default.
                    if (binder.DelimiterType == DelimiterType.Custom)
                    {
                        listText.CustomDelimiter = binder.RCustomDelimiter;
                    }
                    listText.ListTravers = binder.ListTravers;
                    listText.Worksheet = worksheet;
                    listText.Specific = specificWorksheet;
                    // Performs operations with data
                    excel.SetCellByListReference(listText);
                }
                catch (Exception ex)
                {
                    // A local workbook is closed before the error is raised; a session workbook is
                    // left open.
                    if (binder.ResourceTypeConnection == ResourceTypeConnection.Local) excel.CloseWorkBook(new ExcelClosingConstructs());
                    Muffle(() => throw new ActivityException(ExcelError.CellWriteException, ex.Message));
                }
            }

            // Only a locally created client is closed, whichever setter type ran.
            if (binder.ResourceTypeConnection == ResourceTypeConnection.Local)
            {
                CloseExcelClientBase(excel, binder);
            }

            Progress = 90;
        }
    }
}
