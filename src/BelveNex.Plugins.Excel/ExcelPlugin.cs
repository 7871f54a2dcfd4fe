namespace BelveNex.Plugins.Excel
{
    /// <summary>The Excel plugin: the Excel family (through Excel) and the ExcelNative family (on the files).</summary>
    public class ExcelPlugin
    {
    }
}
