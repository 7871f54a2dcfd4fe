namespace BelveNex.Plugins.Excel.Actions
{
    /// <summary>The workbook a client opens or creates.</summary>
    public class ExcelConstructs
    {
        public string Workbook { get; set; }

        public bool Isvisible { get; set; }

        public string OpenPassword { get; set; }

        public string ModifyPassword { get; set; }

        public string WorkookTemplet { get; set; }

        public string TemplatePassword { get; set; }

        public bool Overwrite { get; set; }

        public Connection ConnectionType { get; set; }
    }

    /// <summary>How a client closes its workbook.</summary>
    public class ExcelClosingConstructs
    {
        public string Workbook { get; set; }

        public ExcelEndSessionSave ExcelEndSessionSave { get; set; }

        public string SaveFile { get; set; }

        public bool Overwrite { get; set; }
    }

    /// <summary>The macro a client runs, and where the workbook is saved after it.</summary>
    public class ExcelMacroConstructs
    {
        public string MacroName { get; set; }

        public string CellRef { get; set; }

        public bool SpecificWorksheet { get; set; }

        public string Worksheet { get; set; }

        public string Destination { get; set; }
    }

    /// <summary>A delimited list of values written into cells from a start cell.</summary>
    public class ListTextConstructs
    {
        public string Text { get; set; }

        public CellTypeMini CellTypeMini { get; set; }

        public string CellReference { get; set; }

        public int Row { get; set; }

        public int Column { get; set; }

        public DelimiterType DelimiterType { get; set; }

        public string CustomDelimiter { get; set; }

        public ListTravers ListTravers { get; set; }

        public string Worksheet { get; set; }

        public bool Specific { get; set; }
    }
}
