namespace BelveNex.Plugins.Helpers
{
    using System;
    using System.IO;

    /// <summary>What a workbook's file name says about it.</summary>
    public static class WorkbookPath
    {
        public static bool IsCsv(string path)
        {
            return string.Equals(Path.GetExtension(path), ".csv", StringComparison.OrdinalIgnoreCase);
        }
    }
}
