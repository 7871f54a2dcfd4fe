/*
 * Abstract contract for a workbook worked on through Excel's automation model. It covers opening,
 * creating and closing, single cells, lists and ranges, the active cell or selection, worksheets
 * and macros. The constructor's settings are kept in Server. OpenWorkBook and CreateWorkBook take
 * no arguments, so a subclass can learn the path, passwords and visibility only from Server, while
 * closing takes its own ExcelClosingConstructs. Cells are addressed in two ways throughout: by
 * A1-style reference, or by row and column numbers, which CellReference converts between.
 */
namespace BelveNex.Plugins.Excel.ExcelClient
{
    using System.Collections.Generic;
    using BelveNex.Plugins.Excel.Actions;

    /// <summary>A workbook driven through Excel's automation model.</summary>
    public abstract class ExcelBase
    {
        /// <summary>
        /// The settings are stored as given, with no null check.
        /// </summary>
        protected ExcelBase(ExcelConstructs server)
        {
            Server = server;
        }

        /// <summary>
        /// The property is get-only, so it stays fixed for the object's life. The object it refers
        /// to can still be changed through its own setters.
        /// </summary>
        public ExcelConstructs Server { get; }

        public abstract void OpenWorkBook();

        public abstract void CreateWorkBook();

        public abstract void CloseWorkBook(ExcelClosingConstructs closing);

        /// <summary>
        /// Most cell members pair a worksheet name with a specific flag, the same pair as Worksheet
        /// and Specific in ListTextConstructs.
        /// </summary>
        public abstract void SetCellByReference(string value, string reference, string worksheet, bool specific);

        public abstract void SetCellByPosition(string value, int row, int column, string worksheet, bool specific);

        /// <summary>
        /// ListText.Write turns such a list into one value, row and column per item, which matches
        /// the parameters of SetCellByPosition.
        /// </summary>
        public abstract void SetCellByListReference(ListTextConstructs list);

        public abstract int GetStartRow(string cell, string worksheet, bool specific);

        public abstract int GetStartColumn(string cell, string worksheet, bool specific);

        public abstract string GetCellByReference(string reference, string worksheet, bool specific, bool formatted);

        public abstract string GetCellByPosition(int row, int column, string worksheet, bool specific, bool formatted);

        public abstract string GetLastCellByReference(string worksheet, bool specific);

        public abstract string GetLastCellRowByPosition(string worksheet, bool specific);

        public abstract string GetLastCellColumnByPosition(string worksheet, bool specific);

        public abstract List<string> GetCellRowColumFromRange(string reference);

        public abstract List<string> GetCellColumnByReference(string start, string end, string worksheet, bool specific);

        public abstract List<string> GetCellColumnByPosition(int startRow, int endRow, int startColumn, int endColumn, string worksheet, bool specific);

        public abstract List<string[]> GetCellColumnValueByReference(string start, string end, string worksheet, bool specific);

        public abstract List<string[]> GetCellColumnValueByPostion(int startRow, int endRow, int startColumn, int endColumn, string worksheet, bool specific);

        public abstract void ActivateCellByReference(string reference);

        public abstract void ActivateCellByPosition(int row, int column);

        /// <summary>
        /// Range members take the upper-left corner first and the lower-right corner second. The
        /// getters below read those two corners back, either by reference or as row and column
        /// numbers.
        /// </summary>
        public abstract void ActivateCellByRangeReference(string upperLeft, string lowerRight);

        public abstract void ActivateCellByRangePoistion(int upperLeftRow, int upperLeftColumn, int lowerRightRow, int lowerRightColumn);

        public abstract string GetActivateCellByReference();

        public abstract int GetActivateCellRowByPosition();

        public abstract int GetActivateCellColumnByPosition();

        public abstract string GetActivateUpplerLeftCellByReference();

        public abstract string GetActivateLowerRightCellByReference();

        public abstract int GetActivateUpplerLeftCellRowByPosition();

        public abstract int GetActivateUpplerLeftCellColumnByPosition();

        public abstract int GetActivateLowerRightCellRowByPosition();

        public abstract int GetActivateLowerRightCellColumnByPosition();

        public abstract void ActivateWorksheetByIndex(int index);

        public abstract void ActivateWorksheetByName(string name);

        public abstract string GetActiveWorksheetName();

        public abstract int GetActiveWorksheetIndex();

        /// <summary>
        /// before chooses one of the two placements of InsertWorksheetType, Before or After. The
        /// five add members line up with the five members of SheetType, and only the last of them
        /// takes a template.
        /// </summary>
        public abstract void AddWorksheet(string name, bool before);

        public abstract void AddWorksheetChart(string name, bool before);

        public abstract void AddWorksheetMacro(string name, bool before);

        public abstract void AddWorksheetDialog(string name, bool before);

        public abstract void AddWorksheetSpecific(string template, string name, bool before);

        public abstract void RunExcelMacro(ExcelMacroConstructs macro);
    }
}
