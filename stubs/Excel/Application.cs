// Stand-in for Microsoft Excel's automation model: Excel can't be had here, so these classes
// give the members the plugin's ExcelClient calls, working on the workbook files through EPPlus.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>The Excel automation server: starting it stands for Excel being installed.</summary>
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
        }

        public bool Visible { get; set; }

        public bool DisplayAlerts { get; set; }

        public Workbooks Workbooks { get; }

        /// <summary>Quits Excel, closing its workbooks without saving them.</summary>
        public void Quit()
        {
            foreach (var workbook in new List<Workbook>(Workbooks.Items))
            {
                workbook.Close(false);
            }
        }
    }
}
