/*
 * Gives each test a fresh temp folder and a task runner, and removes the folder with everything in
 * it on Dispose, so fixtures belong in a using block. The constructor creates the folder and
 * builds the runner over the Excel plugin's assembly. The runner's log goes to a StringWriter
 * exposed as Output. Workbook writes input files with EPPlus, and Open and Cell reopen saved files
 * to check results.
 */
using System;
using System.IO;
using System.Xml.Linq;
using BelveNex.Plugins.Excel.Runtime;
using BelveNex.Plugins.Runtime;
using OfficeOpenXml;

namespace BelveNex.Plugins.Excel.Tests
{
    /// <summary>Runs task steps through the host's runner, in a folder of its own.</summary>
    public sealed class TaskFixture : IDisposable
    {
        /// <summary>
        /// Collects everything the runner writes; Output returns the text so far.
        /// </summary>
        private readonly StringWriter output = new StringWriter();

        public TaskFixture()
        {
            // The Folder initializer runs before the constructor body, so the path is already set
            // here.
            Directory.CreateDirectory(Folder);
            // Constructing the runner already logs the plugin start that
            // WorkbookTests.RunnerStartsThePluginRuntime looks for.
            Runner = new TaskRunner(typeof(ExcelPluginRuntime).Assembly, output);
        }

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each fixture gets a folder of its
        /// own.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "belvenex-excel-" + Guid.NewGuid().ToString("N"));

        public TaskRunner Runner { get; }

        public string Output => output.ToString();

        public string PathOf(string name) => Path.Combine(Folder, name);

        /// <summary>Runs the steps; {dir} in them is this fixture's folder.</summary>
        public void Run(string steps)
        {
            // Step strings hold several sibling elements, and XElement.Parse needs a single root,
            // hence the <Task> wrapper.
            Runner.Run(XElement.Parse("<Task>" + steps.Replace("{dir}", Folder) + "</Task>"));
        }

        /// <summary>
        /// ThrowsAny accepts any exception type and fails the test if nothing is thrown; the caught
        /// exception is returned for further checks.
        /// </summary>
        public Exception Fails(string steps) => Xunit.Assert.ThrowsAny<Exception>(() => Run(steps));

        /// <summary>
        /// Writes an .xlsx file (optionally encrypted) with the given cells, address then value;
        /// "Name!" before an address puts it on worksheet Name, added after Sheet1.
        /// </summary>
        public string Workbook(string name, string password = null, params string[] cells)
        {
            using (var package = new ExcelPackage())
            {
                package.Workbook.Worksheets.Add("Sheet1");
                // Reads cells as address/value pairs; a trailing address without a value is
                // skipped, and no pairs leave just an empty Sheet1.
                for (var i = 0; i + 1 < cells.Length; i += 2)
                {
                    // "Other!A1" splits into sheet Other and address A1; an address without "!"
                    // goes to Sheet1.
                    var parts = cells[i].Split('!');
                    var sheetName = parts.Length == 2 ? parts[0] : "Sheet1";
                    // A sheet is added on first mention, so sheets follow Sheet1 in the order they
                    // first appear.
                    var sheet = package.Workbook.Worksheets[sheetName] ?? package.Workbook.Worksheets.Add(sheetName);
                    // Values are stored as strings, so "31" is text rather than a number.
                    sheet.Cells[parts[parts.Length - 1]].Value = cells[i + 1];
                }
                // The SaveAs overload with a password writes an encrypted package.
                if (password == null)
                {
                    package.SaveAs(new FileInfo(PathOf(name)));
                }
                else
                {
                    package.SaveAs(new FileInfo(PathOf(name)), password);
                }
            }
            return PathOf(name);
        }

        public static ExcelPackage Open(string path, string password = null)
        {
            return password == null ? new ExcelPackage(new FileInfo(path)) : new ExcelPackage(new FileInfo(path), password);
        }

        public static string Cell(string path, string address, string sheet = null, string password = null)
        {
            using (var package = Open(path, password))
            {
                // EPPlus's Worksheets collection here is indexed from 1, so [1] is the first
                // sheet.
                var worksheet = sheet == null ? package.Workbook.Worksheets[1] : package.Workbook.Worksheets[sheet];
                // Text is the displayed string, and an empty cell reads as "", which tests compare
                // against.
                return worksheet.Cells[address].Text;
            }
        }

        public void Dispose()
        {
            // The recursive flag removes every file the test wrote along with the folder.
            Directory.Delete(Folder, true);
        }
    }
}
