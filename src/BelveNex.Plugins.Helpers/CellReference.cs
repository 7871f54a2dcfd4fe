namespace BelveNex.Plugins.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    /// <summary>A1-style cell references: "C12" is row 12, column 3.</summary>
    public static class CellReference
    {
        public static string Of(int row, int column)
        {
            return ColumnName(column) + row;
        }

        public static int Row(string reference)
        {
            var digits = reference.Trim().TrimStart('$').TrimStart(Letters).Replace("$", string.Empty);
            return int.Parse(digits);
        }

        public static int Column(string reference)
        {
            var letters = reference.Trim().Replace("$", string.Empty);
            return ColumnNumber(letters.Substring(0, letters.Length - letters.TrimStart(Letters).Length));
        }

        /// <summary>The row and the column of a cell reference, as text.</summary>
        public static List<string> RowAndColumn(string reference)
        {
            return new List<string> { Row(reference).ToString(CultureInfo.InvariantCulture), Column(reference).ToString(CultureInfo.InvariantCulture) };
        }

        /// <summary>The letters of the columns from the first to the last.</summary>
        public static List<string> ColumnNames(int firstColumn, int lastColumn)
        {
            return Enumerable.Range(firstColumn, lastColumn - firstColumn + 1).Select(ColumnName).ToList();
        }

        /// <summary>The column's letters: 1 is A, 27 is AA.</summary>
        public static string ColumnName(int column)
        {
            var name = new StringBuilder();
            for (; column > 0; column = (column - 1) / 26)
            {
                name.Insert(0, (char)('A' + (column - 1) % 26));
            }
            return name.ToString();
        }

        /// <summary>The column's number from its letters, or from its number written out.</summary>
        public static int ColumnNumber(string column)
        {
            column = column.Trim().ToUpperInvariant();
            if (int.TryParse(column, out var number))
            {
                return number;
            }
            if (column.Length == 0)
            {
                throw new FormatException("A column is missing from the cell reference.");
            }
            foreach (var letter in column)
            {
                number = number * 26 + letter - 'A' + 1;
            }
            return number;
        }

        private static readonly char[] Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz".ToCharArray();
    }
}
