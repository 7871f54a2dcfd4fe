namespace BelveNex.Plugins.Excel.ExcelClient
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using BelveNex.Plugins.Excel.Actions;
    using BelveNex.Plugins.Helpers;
    using BelveNex.Resources.Plugins.Excel;
    using Microsoft.Office.Interop.Excel;

    /// <summary>Drives Microsoft Excel through its automation model (Microsoft.Office.Interop.Excel).</summary>
    public class ExcelClient : ExcelBase
    {
        /// <summary>
        /// Set by StartExcel. It, and the workbook below, must exist before any other member runs,
        /// so OpenWorkBook or CreateWorkBook must come first.
        /// </summary>
        private Application application;
        private Workbook workbook;

        public ExcelClient(ExcelConstructs server) : base(server)
        {
        }

        public override void OpenWorkBook()
        {
            // Full paths are used because Excel resolves relative paths against its own default
            // folder, not this process's directory. An empty password is passed as omitted, not as
            // "".
            StartExcel(() => workbook = application.Workbooks.Open(Path.GetFullPath(Server.Workbook), Password: Optional(Server.OpenPassword), WriteResPassword: Optional(Server.ModifyPassword)));
        }

        /// <summary>A new workbook, from the template when one is given, saved at once under its name; an existing file only when Overwrite is set.</summary>
        public override void CreateWorkBook()
        {
            // Checked before Excel starts, so a refused overwrite leaves no Excel process behind.
            if (!Server.Overwrite && File.Exists(Server.Workbook))
            {
                throw new IOException(string.Format(R.FileExist_f, Server.Workbook));
            }
            StartExcel(() =>
            {
                // Type.Missing gives Excel's default blank workbook. A template path gives a copy
                // of that template.
                workbook = application.Workbooks.Add(string.IsNullOrEmpty(Server.WorkookTemplet) ? Type.Missing : Path.GetFullPath(Server.WorkookTemplet));
                // Saved at once so that a later Save() in CloseWorkBook writes to this path. With
                // DisplayAlerts off, an existing file is replaced without a prompt.
                workbook.SaveAs(Path.GetFullPath(Server.Workbook));
            });
        }

        public override void CloseWorkBook(ExcelClosingConstructs closing)
        {
            try
            {
                // Any other end-session choice closes the workbook without saving.
                if (closing.ExcelEndSessionSave == ExcelEndSessionSave.SaveChanges)
                {
                    if (string.IsNullOrEmpty(closing.SaveFile))
                    {
                        workbook.Save();
                    }
                    else
                    {
                        workbook.SaveAs(Path.GetFullPath(closing.SaveFile));
                    }
                }
            }
            finally
            {
                // This runs even when saving throws, so Excel is always quit. Unsaved changes are
                // discarded by Close(false).
                workbook.Close(false);
                application.Quit();
            }
        }

        public override void SetCellByReference(string value, string reference, string worksheet, bool specific)
        {
            Sheet(worksheet, specific).get_Range(reference).Value2 = value;
        }

        public override void SetCellByPosition(string value, int row, int column, string worksheet, bool specific)
        {
            // Row and column are 1-based, as in Excel's Cells collection.
            Sheet(worksheet, specific).Cells[row, column].Value2 = value;
        }

        public override void SetCellByListReference(ListTextConstructs list)
        {
            ListText.Write(list, (item, row, column) => SetCellByPosition(item, row, column, list.Worksheet, list.Specific));
        }

        public override int GetStartRow(string cell, string worksheet, bool specific)
        {
            return Sheet(worksheet, specific).get_Range(cell).Row;
        }

        public override int GetStartColumn(string cell, string worksheet, bool specific)
        {
            return Sheet(worksheet, specific).get_Range(cell).Column;
        }

        /// <summary>The cell's value, or its text as Excel shows it when formatted.</summary>
        public override string GetCellByReference(string reference, string worksheet, bool specific, bool formatted)
        {
            var cell = Sheet(worksheet, specific).get_Range(reference);
            // Text is what the cell shows, so it can read "###" when the column is too narrow.
            // Value2 is raw: a date comes back as its serial number. An empty cell gives "".
            return formatted ? (string)cell.Text : ValueText(cell.Value2);
        }

        public override string GetCellByPosition(int row, int column, string worksheet, bool specific, bool formatted)
        {
            return GetCellByReference(CellReference.Of(row, column), worksheet, specific, formatted);
        }

        public override string GetLastCellByReference(string worksheet, bool specific)
        {
            // The address is relative, such as "B7" rather than "$B$7".
            return LastCell(worksheet, specific).get_Address(false, false);
        }

        public override string GetLastCellRowByPosition(string worksheet, bool specific)
        {
            return LastCell(worksheet, specific).Row.ToString(CultureInfo.InvariantCulture);
        }

        public override string GetLastCellColumnByPosition(string worksheet, bool specific)
        {
            return LastCell(worksheet, specific).Column.ToString(CultureInfo.InvariantCulture);
        }

        public override List<string> GetCellRowColumFromRange(string reference)
        {
            return CellReference.RowAndColumn(reference);
        }

        /// <summary>The column names (letters) of a range, for a dataset without a header row.</summary>
        public override List<string> GetCellColumnByReference(string start, string end, string worksheet, bool specific)
        {
            return GetCellColumnByPosition(CellReference.Row(start), CellReference.Row(end), CellReference.Column(start), CellReference.Column(end), worksheet, specific);
        }

        public override List<string> GetCellColumnByPosition(int startRow, int endRow, int startColumn, int endColumn, string worksheet, bool specific)
        {
            return CellReference.ColumnNames(startColumn, endColumn);
        }

        public override List<string[]> GetCellColumnValueByReference(string start, string end, string worksheet, bool specific)
        {
            return GetCellColumnValueByPostion(CellReference.Row(start), CellReference.Row(end), CellReference.Column(start), CellReference.Column(end), worksheet, specific);
        }

        /// <summary>The values of the range's cells, a row at a time.</summary>
        public override List<string[]> GetCellColumnValueByPostion(int startRow, int endRow, int startColumn, int endColumn, string worksheet, bool specific)
        {
            var sheet = Sheet(worksheet, specific);
            // The count is end - start + 1, so rows 2..4 give 3 rows. An end one below the start
            // gives an empty list, and anything lower makes Enumerable.Range throw
            // ArgumentOutOfRangeException.
            return Enumerable.Range(startRow, endRow - startRow + 1)
                .Select(row => Enumerable.Range(startColumn, endColumn - startColumn + 1).Select(column => ValueText(sheet.Cells[row, column].Value2)).ToArray())
                .ToList();
        }

        public override void ActivateCellByReference(string reference)
        {
            ActiveSheet.get_Range(reference).Activate();
        }

        public override void ActivateCellByPosition(int row, int column)
        {
            ActiveSheet.Cells[row, column].Activate();
        }

        public override void ActivateCellByRangeReference(string upperLeft, string lowerRight)
        {
            // The two corners span the whole rectangle between them, whatever their order.
            ActiveSheet.get_Range(upperLeft, lowerRight).Select();
        }

        public override void ActivateCellByRangePoistion(int upperLeftRow, int upperLeftColumn, int lowerRightRow, int lowerRightColumn)
        {
            ActivateCellByRangeReference(CellReference.Of(upperLeftRow, upperLeftColumn), CellReference.Of(lowerRightRow, lowerRightColumn));
        }

        public override string GetActivateCellByReference()
        {
            return application.ActiveCell.get_Address(false, false);
        }

        public override int GetActivateCellRowByPosition()
        {
            return application.ActiveCell.Row;
        }

        public override int GetActivateCellColumnByPosition()
        {
            return application.ActiveCell.Column;
        }

        public override string GetActivateUpplerLeftCellByReference()
        {
            // For a single-cell selection the address has no ':', so First and Last are both that
            // cell.
            return Selection().First();
        }

        public override string GetActivateLowerRightCellByReference()
        {
            return Selection().Last();
        }

        public override int GetActivateUpplerLeftCellRowByPosition()
        {
            return CellReference.Row(GetActivateUpplerLeftCellByReference());
        }

        public override int GetActivateUpplerLeftCellColumnByPosition()
        {
            return CellReference.Column(GetActivateUpplerLeftCellByReference());
        }

        public override int GetActivateLowerRightCellRowByPosition()
        {
            return CellReference.Row(GetActivateLowerRightCellByReference());
        }

        public override int GetActivateLowerRightCellColumnByPosition()
        {
            return CellReference.Column(GetActivateLowerRightCellByReference());
        }

        public override void ActivateWorksheetByIndex(int index)
        {
            ((Worksheet)workbook.Worksheets[index]).Activate();
        }

        public override void ActivateWorksheetByName(string name)
        {
            ((Worksheet)workbook.Worksheets[name]).Activate();
        }

        public override string GetActiveWorksheetName()
        {
            return ActiveSheet.Name;
        }

        public override int GetActiveWorksheetIndex()
        {
            return ActiveSheet.Index;
        }

        public override void AddWorksheet(string name, bool before)
        {
            AddSheet(name, before, XlSheetType.xlWorksheet);
        }

        public override void AddWorksheetChart(string name, bool before)
        {
            AddSheet(name, before, XlSheetType.xlChart);
        }

        public override void AddWorksheetMacro(string name, bool before)
        {
            AddSheet(name, before, XlSheetType.xlExcel4MacroSheet);
        }

        public override void AddWorksheetDialog(string name, bool before)
        {
            AddSheet(name, before, XlSheetType.xlDialogSheet);
        }

        /// <summary>Adds the sheet of a template workbook.</summary>
        public override void AddWorksheetSpecific(string template, string name, bool before)
        {
            AddSheet(name, before, Path.GetFullPath(template));
        }

        /// <summary>Runs the macro (on the chosen worksheet and cell when given), then saves the workbook as the destination.</summary>
        public override void RunExcelMacro(ExcelMacroConstructs macro)
        {
            if (macro.SpecificWorksheet)
            {
                ActivateWorksheetByName(macro.Worksheet);
            }
            if (!string.IsNullOrEmpty(macro.CellRef))
            {
                ActivateCellByReference(macro.CellRef);
            }
            // Runs after the sheet and cell are activated, so a macro that acts on the active cell
            // or sheet sees the chosen ones.
            application.Run(macro.MacroName);
            if (!string.IsNullOrEmpty(macro.Destination))
            {
                // SaveAs makes the destination the workbook's path, so a later Save() in
                // CloseWorkBook writes there.
                workbook.SaveAs(Path.GetFullPath(macro.Destination));
            }
        }

        private Worksheet ActiveSheet => (Worksheet)workbook.ActiveSheet;

        /// <summary>The named worksheet when specific, else the active one.</summary>
        private Worksheet Sheet(string worksheet, bool specific)
        {
            // specific selects the sheet by name. Otherwise the active sheet is used and the name
            // is ignored.
            return specific ? (Worksheet)workbook.Worksheets[worksheet] : ActiveSheet;
        }

        private Range LastCell(string worksheet, bool specific)
        {
            // Excel's last cell is the bottom-right corner of the used range. Cells that were once
            // used can still count toward it.
            return Sheet(worksheet, specific).Cells.SpecialCells(XlCellType.xlCellTypeLastCell);
        }

        /// <summary>The first and last cells of the selection.</summary>
        private string[] Selection()
        {
            return ((Range)application.Selection).get_Address(false, false).Split(':');
        }

        /// <summary>Adds a sheet of the type (or from the template file) before or after the active one, under the name.</summary>
        private void AddSheet(string name, bool before, object type)
        {
            // Sheets.Add takes Before or After, not both, hence two calls. type is an XlSheetType
            // or a template file path.
            var sheet = before ? workbook.Sheets.Add(Before: workbook.ActiveSheet, Type: type) : workbook.Sheets.Add(After: workbook.ActiveSheet, Type: type);
            sheet.Name = name;
        }

        private static string ValueText(object value)
        {
            // InvariantCulture keeps the decimal point, so 1.5 gives "1.5" under any locale. A
            // null value gives "".
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
        }

        /// <summary>Starts Excel for the work; Excel is quit again when the work fails.</summary>
        private void StartExcel(Action work)
        {
            // With alerts off, SaveAs and Close never wait on a dialog during an unattended run.
            application = new Application { Visible = Server.Isvisible, DisplayAlerts = false };
            try
            {
                work();
            }
            catch
            {
                // Quit on failure so no Excel process is left running. On success Excel stays open
                // until CloseWorkBook.
                application.Quit();
                throw;
            }
        }

        private static object Optional(string value)
        {
            // Type.Missing makes interop treat the argument as not given.
            return string.IsNullOrEmpty(value) ? Type.Missing : (object)value;
        }
    }
}
