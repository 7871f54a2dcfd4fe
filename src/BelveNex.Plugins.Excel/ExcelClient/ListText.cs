/*
 * Splits a list's text on its delimiter and hands each item, with its target row and column, to
 * setCell. After each item it steps one cell along the row or one cell down the column.
 */
namespace BelveNex.Plugins.Excel.ExcelClient
{
    using System;
    using System.Collections.Generic;
    using BelveNex.Plugins.Excel.Actions;
    using BelveNex.Plugins.Helpers;

    /// <summary>Where the items of a delimited list go: from the start cell along the row or down the column.</summary>
    internal static class ListText
    {
        /// <summary>
        /// Custom has no entry here, so it must be handled before the lookup; the Custom branch
        /// below does that.
        /// </summary>
        private static readonly Dictionary<DelimiterType, string> Delimiters = new Dictionary<DelimiterType, string>
        {
            { DelimiterType.Comma, "," },
            { DelimiterType.Semicolon, ";" },
            { DelimiterType.Tab, "\t" }
        };

        public static void Write(ListTextConstructs list, Action<string, int, int> setCell)
        {
            var delimiter = list.DelimiterType == DelimiterType.Custom ? list.CustomDelimiter : Delimiters[list.DelimiterType];
            var row = list.CellTypeMini == CellTypeMini.Reference ? CellReference.Row(list.CellReference) : list.Row;
            var column = list.CellTypeMini == CellTypeMini.Reference ? CellReference.Column(list.CellReference) : list.Column;
            // Empty items are kept. For example, "x,,z" written along a row from C12 sets (12,3)
            // to x, (12,4) to an empty value and (12,5) to z.
            foreach (var item in list.Text.Split(new[] { delimiter }, StringSplitOptions.None))
            {
                setCell(item, row, column);
                if (list.ListTravers == ListTravers.Row)
                {
                    column++;
                }
                else
                {
                    row++;
                }
            }
        }
    }
}
