/*
 * Moves workbooks between files and EPPlus packages. The file extension picks the format. A .csv
 * file is read into, and written from, the first worksheet as comma-separated text. Any other file
 * is loaded and saved as a package, using a password when one is given.
 */
namespace BelveNex.Plugins.OpenXmlExcel
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using BelveNex.Plugins.Helpers;
    using OfficeOpenXml;

    /// <summary>Loads and saves workbook files with EPPlus: .xlsx (optionally encrypted) and .csv.</summary>
    public static class WorkbookFile
    {
        /// <summary>A new workbook with one empty worksheet, named after the file.</summary>
        public static ExcelPackage New(string path)
        {
            // A .csv file's sheet is named after the file, so "sales.csv" gives a sheet named
            // "sales"; other files get "Sheet1".
            var package = new ExcelPackage();
            package.Workbook.Worksheets.Add(WorkbookPath.IsCsv(path) ? Path.GetFileNameWithoutExtension(path) : "Sheet1");
            return package;
        }

        public static ExcelPackage Load(string path, string password)
        {
            // The password is ignored for .csv files, and File.ReadAllText raises its own
            // exception when the file is missing.
            if (WorkbookPath.IsCsv(path))
            {
                var package = New(path);
                var text = File.ReadAllText(path);
                // An empty file leaves the single worksheet empty.
                if (text.Length > 0)
                {
                    package.Workbook.Worksheets[1].Cells["A1"].LoadFromText(text, CsvFormat());
                }
                return package;
            }
            var file = new FileInfo(path);
            if (!file.Exists)
            {
                throw new FileNotFoundException("The workbook file was not found.", path);
            }
            var loaded = string.IsNullOrEmpty(password) ? new ExcelPackage(file) : new ExcelPackage(file, password);
            // Reads the file now, so that a bad file or password fails here.
            _ = loaded.Workbook.Worksheets.Count;
            return loaded;
        }

        /// <summary>Saves the workbook; a .csv file gets the first worksheet's cells, from A1 to the last used one.</summary>
        public static void Save(ExcelPackage package, string path)
        {
            if (!WorkbookPath.IsCsv(path))
            {
                package.SaveAs(new FileInfo(path));
                return;
            }
            var sheet = package.Workbook.Worksheets[1];
            var text = new StringBuilder();
            // Dimension is null when no cell is used, and then an empty file is written.
            if (sheet.Dimension != null)
            {
                // Rows and columns start at 1 rather than at the start of the used range, so blank
                // leading rows and columns become empty fields.
                for (var row = 1; row <= sheet.Dimension.End.Row; row++)
                {
                    for (var column = 1; column <= sheet.Dimension.End.Column; column++)
                    {
                        var value = Convert.ToString(sheet.Cells[row, column].Value, CultureInfo.InvariantCulture) ?? string.Empty;
                        // A field that holds a comma, a quote or a line break is quoted, with its
                        // quotes doubled: He said "hi" becomes "He said ""hi""".
                        if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
                        {
                            value = "\"" + value.Replace("\"", "\"\"") + "\"";
                        }
                        text.Append(column > 1 ? "," : string.Empty).Append(value);
                    }
                    text.Append("\r\n");
                }
            }
            // The file is written as UTF-8 without a byte order mark.
            File.WriteAllText(path, text.ToString(), new UTF8Encoding(false));
        }

        private static ExcelTextFormat CsvFormat()
        {
            // Invariant culture here matches the invariant conversion that Save uses when it
            // writes values.
            return new ExcelTextFormat { Delimiter = ',', TextQualifier = '"', Culture = CultureInfo.InvariantCulture };
        }
    }
}
