namespace BelveNex.Resources.Plugins.Excel
{
    /// <summary>The plugin's messages and log formats; the _f ones take format arguments.</summary>
    public static class R
    {
        public const string ExcelNotInstalled_f = "Excel is not installed or can't be started: {0}";
        public const string FileNotFind = "The workbook file was not found.";
        public const string FileExist = "The file already exists.";
        public const string FileExist_f = "The file \"{0}\" already exists.";
        public const string FileismodifiedbyUser = "The workbook was modified by the user.";

        public const string ActivityOpeningWorkbook = "Opening workbook {0}";
        public const string ActivityXreatingWorkbook = "Creating workbook {0}";
        public const string ActivityClosingWorkbook = "Closing workbook {0}";
    }
}
