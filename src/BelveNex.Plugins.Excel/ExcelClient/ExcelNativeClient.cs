/*
 * Edits workbook files through one EPPlus ExcelPackage held in a field. OpenWorkBook or
 * CreateWorkBook must fill that field before any other method runs, and CloseWorkBook optionally
 * saves it and then disposes it. The cell, row, column and worksheet methods each resolve their
 * worksheet through Sheet, which returns either the active worksheet or a named one. They switch
 * between references and row/column positions with CellReference. The active worksheet is stored
 * only as a zero-based tab position in the workbook view, so methods that add, move or remove
 * worksheets re-set it through Activate, Place or KeepingActive.
 */
namespace BelveNex.Plugins.Excel.ExcelClient
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using BelveNex.Plugins.Excel.Actions;
    using BelveNex.Plugins.Helpers;
    using BelveNex.Plugins.OpenXmlExcel;
    using BelveNex.Plugins.Types;
    using OfficeOpenXml;

    /// <summary>Works on .xlsx and .csv workbook files itself, with no Excel.</summary>
    public class ExcelNativeClient
    {
        /// <summary>
        /// The open workbook. It is null until OpenWorkBook or CreateWorkBook sets it, and every
        /// other method reads it.
        /// </summary>
        private ExcelPackage package;

        /// <summary>
        /// Construct supplies the workbook path and passwords for opening, creating and, by
        /// default, saving.
        /// </summary>
        public ExcelNativeClient(ExcelConstructs construct)
        {
            Construct = construct;
        }

        public ExcelConstructs Construct { get; }

        public void OpenWorkBook()
        {
            package = WorkbookFile.Load(Construct.Workbook, Construct.OpenPassword);
        }

        /// <summary>A new workbook, from the template when one is given; it is written when closed with saving.</summary>
        public void CreateWorkBook()
        {
            // Without a template, a new package is made for the workbook path. With a template,
            // the template file is loaded and its encryption flag is cleared, so the password it
            // was loaded with is not set on the new workbook. The template file itself is left
            // alone, because CloseWorkBook saves to SaveFile or to Construct.Workbook.
            if (string.IsNullOrEmpty(Construct.WorkookTemplet))
            {
                package = WorkbookFile.New(Construct.Workbook);
                return;
            }
            package = WorkbookFile.Load(Construct.WorkookTemplet, Construct.TemplatePassword);
            package.Encryption.IsEncrypted = false;
        }

        public void CloseWorkBook(ExcelClosingConstructs closing)
        {
            // The package is disposed even when saving throws. Any ExcelEndSessionSave other than
            // Save closes the workbook without writing it.
            try
            {
                if (closing.ExcelEndSessionSave == ExcelEndSessionSave.Save)
                {
                    // An empty SaveFile means the workbook is saved back to Construct.Workbook.
                    WorkbookFile.Save(package, string.IsNullOrEmpty(closing.SaveFile) ? Construct.Workbook : closing.SaveFile);
                }
            }
            finally
            {
                package.Dispose();
            }
        }

        public void SetCellByReference(string value, string reference, string worksheet, bool specific, bool clear)
        {
            // When clear is true, the cell's value becomes null and the value argument is ignored.
            Sheet(worksheet, specific).Cells[reference].Value = clear ? null : value;
        }

        public void SetCellByPosition(string value, int row, int column, string worksheet, bool specific, bool clear)
        {
            // CellReference.Of turns the row and column into a reference, so both setters share
            // one write path.
            SetCellByReference(value, CellReference.Of(row, column), worksheet, specific, clear);
        }

        public int GetStartRow(string cell, string worksheet, bool specific)
        {
            return CellReference.Row(cell);
        }

        public int GetStartColumn(string cell, string worksheet, bool specific)
        {
            return CellReference.Column(cell);
        }

        /// <summary>Writes the list's items from its start cell, along the row or down the column.</summary>
        public void SetCellByListReference(ListTextConstructs list)
        {
            // ListText.Write works out each item's row and column from the list settings and calls
            // back once per item. Each item is written as a string and is never cleared.
            ListText.Write(list, (item, row, column) => SetCellByPosition(item, row, column, list.Worksheet, list.Specific, false));
        }

        public string GetCellByReference(string reference, string worksheet, bool specific, CellValueType valueType)
        {
            var cell = Sheet(worksheet, specific).Cells[reference];
            // Text returns what EPPlus shows for the cell with its number format applied. Any
            // other valueType returns the raw value in invariant-culture form, so 1.5 is always
            // "1.5" whatever the current culture is.
            return valueType == CellValueType.Text ? cell.Text : ValueText(cell.Value);
        }

        public string GetCellByPosition(int row, int column, string worksheet, bool specific, CellValueType valueType)
        {
            return GetCellByReference(CellReference.Of(row, column), worksheet, specific, valueType);
        }

        public string GetLastCellByReference(string worksheet, bool specific)
        {
            // The bottom-right corner of the used range. A worksheet with no cells gives "A1",
            // through LastCell's fallback.
            return LastCell(worksheet, specific).Address;
        }

        public string GetLastCellRowByPosition(string worksheet, bool specific)
        {
            return LastCell(worksheet, specific).Row.ToString(CultureInfo.InvariantCulture);
        }

        public string GetLastCellColumnByPosition(string worksheet, bool specific)
        {
            return LastCell(worksheet, specific).Column.ToString(CultureInfo.InvariantCulture);
        }

        public List<string> GetCellRowColumFromRange(string reference)
        {
            return CellReference.RowAndColumn(reference);
        }

        /// <summary>The column names (letters) of a range, for a dataset without a header row.</summary>
        public List<string> GetCellColumnByReference(string start, string end, string worksheet, bool specific)
        {
            // Only the two columns matter to ColumnNames. The rows are passed along so that the
            // position overload has the same shape as the other range methods.
            return GetCellColumnByPosition(CellReference.Row(start), CellReference.Row(end), CellReference.Column(start), CellReference.Column(end), worksheet, specific);
        }

        public List<string> GetCellColumnByPosition(int startRow, int endRow, int startColumn, int endColumn, string worksheet, bool specific)
        {
            return CellReference.ColumnNames(startColumn, endColumn);
        }

        /// <summary>Each row of the range as one delimited line, every value followed by a comma.</summary>
        public List<string> GetCellColumnValueByPostion(int startRow, int endRow, int startColumn, int endColumn, string worksheet, bool specific)
        {
            // Each cell is wrapped in quotes with any inner quote doubled, and every value, the
            // last one included, ends with a comma. For example, a row holding a"b and 3 becomes
            // "a""b","3",.
            var sheet = Sheet(worksheet, specific);
            var lines = new List<string>();
            for (var row = startRow; row <= endRow; row++)
            {
                var line = new StringBuilder();
                for (var column = startColumn; column <= endColumn; column++)
                {
                    line.Append('"').Append(ValueText(sheet.Cells[row, column].Value).Replace("\"", "\"\"")).Append("\",");
                }
                lines.Add(line.ToString());
            }
            return lines;
        }

        /// <summary>Splits a delimited line at its commas; quoted values may hold commas and doubled quotes.</summary>
        public string[] ParseLine(string line)
        {
            // Quotes toggle the quoted state and are dropped. Commas split the line only outside
            // quotes, and a doubled quote inside quotes gives one quote character. Tracing "x",:
            // the first quote opens, x is kept, the second quote closes, and the comma stores "x".
            // The end of the line then adds a final empty value, so a line from
            // GetCellColumnValueByPostion yields one more value than it had columns. An empty line
            // gives one empty value.
            var values = new List<string>();
            var value = new StringBuilder();
            var quoted = false;
            for (var i = 0; i < line.Length; i++)
            {
                if (line[i] == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
                {
                    value.Append('"');
                    i++;
                }
                else if (line[i] == '"')
                {
                    quoted = !quoted;
                }
                else if (line[i] == ',' && !quoted)
                {
                    values.Add(value.ToString());
                    value.Clear();
                }
                else
                {
                    value.Append(line[i]);
                }
            }
            // The value after the last comma is always added, even when it is empty.
            values.Add(value.ToString());
            return values.ToArray();
        }

        public DataSet GetCellColumnValueByReference(string start, string end, string worksheet, bool specific, DataSet dataSet)
        {
            // The corners are turned into row and column positions here, so the reference and
            // position forms read the same way.
            return GetCellColumnValueByPostion(CellReference.Row(start), CellReference.Row(end), CellReference.Column(start), CellReference.Column(end), worksheet, specific, dataSet);
        }

        /// <summary>Adds the range's rows to the dataset.</summary>
        public DataSet GetCellColumnValueByPostion(int startRow, int endRow, int startColumn, int endColumn, string worksheet, bool specific, DataSet dataSet)
        {
            var sheet = Sheet(worksheet, specific);
            for (var row = startRow; row <= endRow; row++)
            {
                // Each row holds endColumn - startColumn + 1 values, one per column in order.
                // Empty cells give empty strings. Rows are added after any rows the dataset
                // already has, and the same DataSet instance is returned.
                var values = Enumerable.Range(startColumn, endColumn - startColumn + 1).Select(column => ValueText(sheet.Cells[row, column].Value)).ToArray();
                dataSet.Rows.Add(dataSet.CreateRow(values));
            }
            return dataSet;
        }

        public void ActivateCellByReference(string reference, string worksheet, bool specific)
        {
            Sheet(worksheet, specific).Select(reference);
        }

        public void ActivateCellByPosition(int row, int column, string worksheet, bool specific)
        {
            Sheet(worksheet, specific).Select(CellReference.Of(row, column));
        }

        public void ActivateCellByRangeReference(string upperLeft, string lowerRight, string worksheet, bool specific)
        {
            // Joins the two corners into one "first:last" range, for example B2:D5, for EPPlus to
            // select.
            Sheet(worksheet, specific).Select(upperLeft + ":" + lowerRight);
        }

        public void ActivateCellByRangePoistion(int upperLeftRow, int upperLeftColumn, int lowerRightRow, int lowerRightColumn, string worksheet, bool specific)
        {
            Sheet(worksheet, specific).Select(CellReference.Of(upperLeftRow, upperLeftColumn) + ":" + CellReference.Of(lowerRightRow, lowerRightColumn));
        }

        public string GetActivateCellByReference(string worksheet, bool specific)
        {
            // The worksheet view's active cell, as a reference. The row and column getters below
            // parse this reference.
            return Sheet(worksheet, specific).View.ActiveCell;
        }

        public int GetActivateCellRowByPosition(string worksheet, bool specific)
        {
            return CellReference.Row(GetActivateCellByReference(worksheet, specific));
        }

        public int GetActivateCellColumnByPosition(string worksheet, bool specific)
        {
            return CellReference.Column(GetActivateCellByReference(worksheet, specific));
        }

        public string GetActivateUpplerLeftCellByReference(string worksheet, bool specific)
        {
            // For a one-cell selection, Selection holds a single reference, so the upper-left and
            // lower-right getters both return that cell.
            return Selection(worksheet, specific).First();
        }

        public string GetActivateLowerRightCellByReference(string worksheet, bool specific)
        {
            return Selection(worksheet, specific).Last();
        }

        public int GetActivateUpplerLeftCellRowByPosition(string worksheet, bool specific)
        {
            return CellReference.Row(GetActivateUpplerLeftCellByReference(worksheet, specific));
        }

        public int GetActivateUpplerLeftCellColumnByPosition(string worksheet, bool specific)
        {
            return CellReference.Column(GetActivateUpplerLeftCellByReference(worksheet, specific));
        }

        public int GetActivateLowerRightCellRowByPosition(string worksheet, bool specific)
        {
            return CellReference.Row(GetActivateLowerRightCellByReference(worksheet, specific));
        }

        public int GetActivateLowerRightCellColumnByPosition(string worksheet, bool specific)
        {
            return CellReference.Column(GetActivateLowerRightCellByReference(worksheet, specific));
        }

        public int GetCellRow(string reference)
        {
            return CellReference.Row(reference);
        }

        public int GetCellColumn(string reference)
        {
            return CellReference.Column(reference);
        }

        public string GetCellReference(int row, int column)
        {
            return CellReference.Of(row, column);
        }

        /// <summary>Inserts an empty cell, shifting the cells below it down or those right of it right.</summary>
        public void InsertCell(string reference, InsertCellType type, string worksheet, bool isActiveSheet)
        {
            // The flag is inverted for Sheet: true means the active worksheet, and in that case
            // the worksheet name is not used.
            var sheet = Sheet(worksheet, !isActiveSheet);
            int row = CellReference.Row(reference), column = CellReference.Column(reference);
            // The loop bound is the used range's last row or column. On an empty worksheet it
            // falls back to the target cell, so just that cell moves.
            var end = sheet.Dimension?.End ?? new ExcelCellAddress(row, column);
            if (type == InsertCellType.ShiftDown)
            {
                // Working from the last used row upward moves each cell before the cell above is
                // copied onto it. Going the other way would overwrite cells before they are moved.
                // Only the one column shifts.
                for (var r = end.Row; r >= row; r--)
                {
                    Move(sheet.Cells[r, column], sheet.Cells[r + 1, column]);
                }
            }
            else
            {
                for (var c = end.Column; c >= column; c--)
                {
                    Move(sheet.Cells[row, c], sheet.Cells[row, c + 1]);
                }
            }
            // Move copies without clearing the source, so the opened cell still holds its old
            // content until this Clear.
            sheet.Cells[row, column].Clear();
        }

        /// <summary>Deletes a cell, shifting the cells below it up or those right of it left.</summary>
        public void DeleteCell(string reference, DeleteCellType type, string worksheet, bool isActiveSheet)
        {
            var sheet = Sheet(worksheet, !isActiveSheet);
            int row = CellReference.Row(reference), column = CellReference.Column(reference);
            var end = sheet.Dimension?.End ?? new ExcelCellAddress(row, column);
            if (type == DeleteCellType.ShiftUp)
            {
                // Working from the deleted cell downward reads each cell before it is overwritten.
                // The last step copies the cell just past the used range into the last used row or
                // column.
                for (var r = row; r <= end.Row; r++)
                {
                    Move(sheet.Cells[r + 1, column], sheet.Cells[r, column]);
                }
            }
            else
            {
                for (var c = column; c <= end.Column; c++)
                {
                    Move(sheet.Cells[row, c + 1], sheet.Cells[row, c]);
                }
            }
        }

        /// <summary>The cells whose text holds the searched text (any case), in all worksheets, the active one, or the named one.</summary>
        public DataSet SerachCellValue(SearchWorkSheetType type, string worksheet, string text)
        {
            var results = new DataSet(new[] { "CellReference", "CellValue", "WorksheetName" });
            // Any type other than All searches only one worksheet: the named one when the type is
            // Text, otherwise the active one.
            var sheets = type == SearchWorkSheetType.All ? package.Workbook.Worksheets.ToList() : new List<ExcelWorksheet> { Sheet(worksheet, type == SearchWorkSheetType.Text) };
            // A worksheet with no used range has no Dimension and is skipped. Without this skip,
            // Dimension.Address would fail on null.
            foreach (var sheet in sheets.Where(s => s.Dimension != null))
            {
                // The match is an ordinal, case-insensitive substring test on the displayed text,
                // so "ab" matches a cell showing "xABy". An empty search text matches every cell
                // the range yields.
                foreach (var cell in sheet.Cells[sheet.Dimension.Address].Where(c => c.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    results.Rows.Add(results.CreateRow(new[] { cell.Address, cell.Text, sheet.Name }));
                }
            }
            return results;
        }

        public void AddHyperlink(string reference, string url, string display, string tooltip, string worksheet, bool isActiveSheet)
        {
            var cell = Sheet(worksheet, !isActiveSheet).Cells[reference];
            cell.Hyperlink = new ExcelHyperLink(url, UriKind.RelativeOrAbsolute) { Display = display, ToolTip = tooltip };
            // The cell's value is the display text, or the URL itself when no display text is
            // given, so the cell never shows as empty.
            cell.Value = string.IsNullOrEmpty(display) ? url : display;
        }

        public void InsertRow(int startRow, int count, string worksheet, bool isActiveSheet)
        {
            // isActiveSheet is inverted for Sheet, as it is in the other row and column methods.
            Sheet(worksheet, !isActiveSheet).InsertRow(startRow, count);
        }

        public void InsertColumn(int startColumn, int count, string worksheet, bool isActiveSheet)
        {
            Sheet(worksheet, !isActiveSheet).InsertColumn(startColumn, count);
        }

        /// <summary>Deletes the rows, or only clears their contents.</summary>
        public void DeleteRow(int startRow, int count, string worksheet, bool isActiveSheet, bool deleteContent)
        {
            var sheet = Sheet(worksheet, !isActiveSheet);
            if (!deleteContent)
            {
                sheet.DeleteRow(startRow, count);
            }
            else if (sheet.Dimension != null)
            {
                // An empty worksheet has no Dimension, so there is nothing to clear.
                sheet.Cells[startRow, 1, startRow + count - 1, sheet.Dimension.End.Column].Value = null;
            }
        }

        /// <summary>Deletes the columns, or only clears their contents.</summary>
        public void DeleteColumn(int column, int count, string worksheet, bool isActiveSheet, bool deleteContent)
        {
            var sheet = Sheet(worksheet, !isActiveSheet);
            if (!deleteContent)
            {
                sheet.DeleteColumn(column, count);
            }
            else if (sheet.Dimension != null)
            {
                // Clears the columns' values from row 1 to the last used row. The columns
                // themselves stay in place.
                sheet.Cells[1, column, sheet.Dimension.End.Row, column + count - 1].Value = null;
            }
        }

        /// <summary>Sets each row's height to hold the most lines that one of its cells has.</summary>
        public void AutoFitRow(int startRow, int count, string worksheet, bool isActiveSheet)
        {
            var sheet = Sheet(worksheet, !isActiveSheet);
            // The loop stops at once if the worksheet has no used range.
            for (var row = startRow; row < startRow + count && sheet.Dimension != null; row++)
            {
                // Counts a cell's lines by its newline-separated parts. DefaultIfEmpty(1) gives
                // one line when the range yields no cells. A cell showing "a\nb\nc" makes the row
                // three times the default height. Every row in the span is set, so single-line
                // rows get exactly the default height.
                var lines = sheet.Cells[row, 1, row, sheet.Dimension.End.Column].Select(cell => cell.Text.Split('\n').Length).DefaultIfEmpty(1).Max();
                sheet.Row(row).Height = sheet.DefaultRowHeight * lines;
            }
        }

        /// <summary>Sets the columns' widths to their contents.</summary>
        public void AutoFitColumn(int column, int count, string worksheet, bool isActiveSheet)
        {
            var sheet = Sheet(worksheet, !isActiveSheet);
            if (sheet.Dimension != null)
            {
                // Fits only the used rows of the chosen columns, from row 1 down to the last used
                // row.
                sheet.Cells[1, column, sheet.Dimension.End.Row, column + count - 1].AutoFitColumns();
            }
        }

        /// <summary>Has the workbook saved encrypted with the password, with an AES key of the given length.</summary>
        public void Encryption(EncryptionType type, int keyLength, string password, bool oldOffice)
        {
            package.Encryption.Algorithm = (EncryptionAlgorithm)Enum.Parse(typeof(EncryptionAlgorithm), "AES" + keyLength);
            package.Encryption.Version = type == EncryptionType.Agile ? EncryptionVersion.Agile : EncryptionVersion.Standard;
            package.Encryption.Password = password;
            package.Encryption.IsEncrypted = true;
        }

        /// <summary>Has the workbook saved plain, once the password is the one it was opened with.</summary>
        public void Decryption(string password)
        {
            // The check applies only when the package is encrypted. An unencrypted workbook is
            // simply marked plain, whatever password is given.
            if (package.Encryption.IsEncrypted && package.Encryption.Password != password)
            {
                throw new ArgumentException("The password is not the workbook's.");
            }
            package.Encryption.IsEncrypted = false;
        }

        /// <summary>Adds a worksheet after or before the active one, and makes it active.</summary>
        public void AddWorksheet(string name, bool after)
        {
            // Place moves the new worksheet beside the active one and then activates it.
            Place(package.Workbook.Worksheets.Add(name), after);
        }

        /// <summary>Adds a copy of the template workbook's first worksheet, after or before the active one.</summary>
        public void AddWorksheetSpecific(string name, string template, bool after)
        {
            // The template is opened without a password and disposed once its worksheet has been
            // copied. Index 1 is its first worksheet, matching ActiveSheet's one-based use of the
            // indexer.
            using (var source = WorkbookFile.Load(template, null))
            {
                Place(package.Workbook.Worksheets.Add(name, source.Workbook.Worksheets[1]), after);
            }
        }

        public void ActivateWorksheetByIndex(int index)
        {
            // The index goes straight to the one-based Worksheets indexer, as
            // GetActiveWorksheetIndex reports it.
            Activate(package.Workbook.Worksheets[index]);
        }

        public void ActivateWorksheetByName(string name)
        {
            Activate(Sheet(name, true));
        }

        public string GetActiveWorksheetName()
        {
            return ActiveSheet.Name;
        }

        /// <summary>The active worksheet's position, from 1.</summary>
        public int GetActiveWorksheetIndex()
        {
            // ActiveTab counts from 0, so the first worksheet gives 1.
            return package.Workbook.View.ActiveTab + 1;
        }

        public DataSet ListWorksheetinformation()
        {
            var list = new DataSet(new[] { "WorksheetName", "WorksheetIndex", "IsActive", "IsVisible" });
            var sheets = package.Workbook.Worksheets.ToList();
            foreach (var sheet in sheets)
            {
                var index = sheets.IndexOf(sheet);
                // Each row holds the one-based index. IsActive and IsVisible are written as bool
                // strings, "True" or "False". Only eWorkSheetHidden.Visible counts as visible.
                list.Rows.Add(list.CreateRow(new[] { sheet.Name, (index + 1).ToString(CultureInfo.InvariantCulture), (index == package.Workbook.View.ActiveTab).ToString(), (sheet.Hidden == eWorkSheetHidden.Visible).ToString() }));
            }
            return list;
        }

        /// <summary>Copies a worksheet of this workbook, or of the source workbook, under the destination name.</summary>
        public void CopyWorksheet(CopyWorkSheetType type, string sourceWorkbook, string source, string destination)
        {
            // A copy within this workbook looks up the source through Sheet, so an unknown name
            // throws. A copy from another workbook opens that file without a password and disposes
            // it after the copy.
            if (type == CopyWorkSheetType.SameWorkbook)
            {
                package.Workbook.Worksheets.Add(destination, Sheet(source, true));
                return;
            }
            using (var other = WorkbookFile.Load(sourceWorkbook, null))
            {
                package.Workbook.Worksheets.Add(destination, other.Workbook.Worksheets[source] ?? throw new ArgumentException($"The source workbook has no worksheet \"{source}\"."));
            }
        }

        /// <summary>Moves a worksheet to the start, to the end, or to the destination worksheet's place.</summary>
        public void MoveWorksheet(string source, MoveWorkSheetType type, string destination)
        {
            var sheets = package.Workbook.Worksheets;
            // The active worksheet is stored as a position, so reordering worksheets would change
            // which one it points at. KeepingActive re-points it at the same worksheet.
            KeepingActive(() =>
            {
                if (type == MoveWorkSheetType.tostart)
                {
                    sheets.MoveToStart(Sheet(source, true).Name);
                }
                else if (type == MoveWorkSheetType.toend)
                {
                    sheets.MoveToEnd(Sheet(source, true).Name);
                }
                else if (Position(Sheet(source, true)) < Position(Sheet(destination, true)))
                {
                    sheets.MoveAfter(source, destination);
                }
                else
                {
                    sheets.MoveBefore(source, destination);
                }
            });
        }

        public void RenameWorksheet(string name, string newName)
        {
            Sheet(name, true).Name = newName;
        }

        public void RemoveWorksheet(string name)
        {
            // Removing a worksheet at or before the active position would leave ActiveTab on
            // another worksheet. KeepingActive restores the old active worksheet, or falls back to
            // the first worksheet if the active one was removed.
            KeepingActive(() => package.Workbook.Worksheets.Delete(Sheet(name, true)));
        }

        public void HideUnHideWorksheet(string name, bool hide)
        {
            Sheet(name, true).Hidden = hide ? eWorkSheetHidden.Hidden : eWorkSheetHidden.Visible;
        }

        /// <summary>
        /// ActiveTab is zero-based and the Worksheets indexer here is one-based, hence the + 1.
        /// </summary>
        private ExcelWorksheet ActiveSheet => package.Workbook.Worksheets[package.Workbook.View.ActiveTab + 1];

        /// <summary>The named worksheet when specific, else the active one.</summary>
        private ExcelWorksheet Sheet(string worksheet, bool specific)
        {
            // When specific is false, the name is not used.
            if (!specific)
            {
                return ActiveSheet;
            }
            // An unknown name throws instead of returning null, so callers can use the result
            // directly.
            return package.Workbook.Worksheets[worksheet] ?? throw new ArgumentException($"The workbook has no worksheet \"{worksheet}\".");
        }

        private int Position(ExcelWorksheet sheet)
        {
            // Zero-based position in the workbook's current order, or -1 when the worksheet is no
            // longer in it.
            return package.Workbook.Worksheets.ToList().IndexOf(sheet);
        }

        /// <summary>Makes the worksheet the active one, and the only selected tab.</summary>
        private void Activate(ExcelWorksheet sheet)
        {
            // Deselects every other tab so that only one tab is selected, then points ActiveTab at
            // the worksheet's zero-based position.
            foreach (var other in package.Workbook.Worksheets)
            {
                other.View.TabSelected = other == sheet;
            }
            package.Workbook.View.ActiveTab = Position(sheet);
        }

        private void Place(ExcelWorksheet added, bool after)
        {
            // The active worksheet is read before the move, while ActiveTab still points at it.
            var active = ActiveSheet;
            if (after)
            {
                package.Workbook.Worksheets.MoveAfter(added.Name, active.Name);
            }
            else
            {
                package.Workbook.Worksheets.MoveBefore(added.Name, active.Name);
            }
            Activate(added);
        }

        /// <summary>Runs a change of the worksheets' order; the active worksheet stays so, or the first one is when it went.</summary>
        private void KeepingActive(Action change)
        {
            var active = ActiveSheet;
            change();
            // After a removal, Position returns -1 for a worksheet that has gone. In that case,
            // the first worksheet becomes active.
            Activate(Position(active) >= 0 ? active : package.Workbook.Worksheets[1]);
        }

        private ExcelCellAddress LastCell(string worksheet, bool specific)
        {
            // A worksheet with no used range reports (1, 1), so its last cell is A1.
            return Sheet(worksheet, specific).Dimension?.End ?? new ExcelCellAddress(1, 1);
        }

        private static string ValueText(object value)
        {
            // Formats the value with the invariant culture. A null value, from an empty cell,
            // gives an empty string.
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
        }

        /// <summary>The first and last cells of the worksheet's selection.</summary>
        private string[] Selection(string worksheet, bool specific)
        {
            // Only the first area of a multi-area selection counts. For "B2:D5 F1", the result is
            // B2 and D5. A single cell gives a one-element array.
            return Sheet(worksheet, specific).View.SelectedRange.Split(' ')[0].Split(':');
        }

        private static void Move(ExcelRange from, ExcelRange to)
        {
            // The target is cleared first so that nothing of its old content stays. Copy leaves
            // the source as it was.
            to.Clear();
            from.Copy(to);
        }
    }
}
