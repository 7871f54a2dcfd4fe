// Stand-in for Microsoft Excel's automation model: sheets and ranges over EPPlus worksheets.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Drawing.Chart;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSheetType
    {
        xlWorksheet = -4167,
        xlChart = -4109,
        xlExcel4MacroSheet = 3,
        xlDialogSheet = -4116
    }

    public enum XlCellType
    {
        xlCellTypeLastCell = 11
    }

    /// <summary>The sheets of a workbook, by position from 1 or by name.</summary>
    public class Sheets
    {
        private readonly ExcelWorkbook workbook;

        internal Sheets(ExcelWorkbook workbook)
        {
            this.workbook = workbook;
        }

        public Worksheet this[object Index] => new Worksheet(Index is string name ? workbook.Worksheets[name] ?? throw new ArgumentException($"No sheet named {name}.") : workbook.Worksheets[Convert.ToInt32(Index)]);

        /// <summary>
        /// Adds a sheet before or after a sheet (else before the active one) and activates it: a
        /// worksheet, a chart sheet, or a copy of the first sheet of the template file that Type
        /// names. EPPlus can't write Excel 4 macro sheets or dialog sheets: those come as worksheets.
        /// </summary>
        public Worksheet Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            var name = "Sheet" + (workbook.Worksheets.Count + 1);
            ExcelWorksheet added;
            if (Type is string template)
            {
                using (var source = new ExcelPackage(new MemoryStream(File.ReadAllBytes(template))))
                {
                    added = workbook.Worksheets.Add(name, source.Workbook.Worksheets[1]);
                }
            }
            else if (Type is XlSheetType type && type == XlSheetType.xlChart)
            {
                added = workbook.Worksheets.AddChart(name, eChartType.ColumnClustered);
            }
            else
            {
                added = workbook.Worksheets.Add(name);
            }
            if (After is Worksheet after)
            {
                workbook.Worksheets.MoveAfter(name, after.Name);
            }
            else
            {
                workbook.Worksheets.MoveBefore(name, ((Worksheet)Before ?? new Worksheet(workbook.Worksheets[workbook.View.ActiveTab + 1])).Name);
            }
            var sheet = new Worksheet(added);
            sheet.Activate();
            return sheet;
        }
    }

    public class Worksheet
    {
        internal Worksheet(ExcelWorksheet sheet)
        {
            Sheet = sheet;
        }

        public string Name
        {
            get => Sheet.Name;
            set => Sheet.Name = value;
        }

        /// <summary>The sheet's position, from 1.</summary>
        public int Index => Sheet.Workbook.Worksheets.ToList().FindIndex(s => s.Name == Sheet.Name) + 1;

        public Range Cells => new Range(Sheet, "A1");

        internal ExcelWorksheet Sheet { get; }

        public Range get_Range(object Cell1, object Cell2 = null)
        {
            return new Range(Sheet, Cell2 == null ? (string)Cell1 : Cell1 + ":" + Cell2);
        }

        /// <summary>Makes the sheet the active one, and the only selected tab.</summary>
        public void Activate()
        {
            foreach (var other in Sheet.Workbook.Worksheets)
            {
                other.View.TabSelected = other.Name == Sheet.Name;
            }
            Sheet.Workbook.View.ActiveTab = Index - 1;
        }
    }

    /// <summary>A cell or a range of cells of a worksheet.</summary>
    public class Range
    {
        private readonly ExcelWorksheet sheet;
        private readonly ExcelAddress address;

        internal Range(ExcelWorksheet sheet, string address)
        {
            this.sheet = sheet;
            this.address = new ExcelAddress(address);
        }

        /// <summary>The cell at a row and column counted from this range's first cell.</summary>
        public Range this[object RowIndex, object ColumnIndex] => new Range(sheet, ExcelCellBase.GetAddress(Row + Convert.ToInt32(RowIndex) - 1, Column + Convert.ToInt32(ColumnIndex) - 1));

        public object Value2
        {
            get => sheet.Cells[address.Address].Value;
            set => sheet.Cells[address.Address].Value = value;
        }

        public object Text => sheet.Cells[address.Address].Text;

        public int Row => address.Start.Row;

        public int Column => address.Start.Column;

        public string get_Address(object RowAbsolute = null, object ColumnAbsolute = null)
        {
            return address.Address;
        }

        /// <summary>The worksheet's last used cell.</summary>
        public Range SpecialCells(XlCellType Type)
        {
            return new Range(sheet, sheet.Dimension?.End.Address ?? "A1");
        }

        /// <summary>Makes the range the worksheet's selection, its first cell the active cell.</summary>
        public void Select()
        {
            sheet.Select(address.Address);
        }

        public void Activate()
        {
            Select();
        }
    }
}
