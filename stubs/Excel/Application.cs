// Stand-in for Microsoft Excel's automation model: Excel can't be had here, so these classes
// give the members the plugin's ExcelClient calls, working on the workbook files through EPPlus.
using System;
using System.Collections.Generic;
using System.Linq;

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

        public Workbook ActiveWorkbook => Workbooks.Items.LastOrDefault();

        public Range ActiveCell => ActiveWorkbook.ActiveSheet.get_Range(ActiveWorkbook.ActiveSheet.Sheet.View.ActiveCell);

        public object Selection => ActiveWorkbook.ActiveSheet.get_Range(ActiveWorkbook.ActiveSheet.Sheet.View.SelectedRange.Split(' ')[0]);

        /// <summary>VBA can't run here: prints the macro it was asked to run.</summary>
        public object Run(object Macro)
        {
            Console.WriteLine($"Excel stand-in: macro {Macro} was asked to run; VBA can't run here.");
            return null;
        }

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
