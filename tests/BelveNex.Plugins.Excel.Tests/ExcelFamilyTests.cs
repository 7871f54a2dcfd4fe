/*
 * Runs the session-based Excel steps end to end against real .xlsx files. Each test builds an
 * input workbook in its own TaskFixture folder and runs an XML step list through the fixture's
 * runner. It then checks the runner's variables and datasets, or reopens the saved file from disk.
 * Steps share one open workbook through their SESSION name, so the Open step comes first and the
 * Save step last. Cells and Rows flatten results into string arrays so one assertion can compare a
 * whole set.
 */
using System.Data;
using System.IO;
using System.Linq;
using BelveNex.Plugins.Excel.Actions;
using Xunit;

namespace BelveNex.Plugins.Excel.Tests
{
    public class ExcelFamilyTests
    {
        /// <summary>
        /// {dir} is not a runner variable; TaskFixture.Run swaps it for the fixture folder as plain
        /// text before the XML is parsed.
        /// </summary>
        private const string Open = "<ConnectWorkbook SESSION='x' Workbook='{dir}/in.xlsx'/>";
        /// <summary>
        /// Cell checks reopen in.xlsx from disk, so tests that assert on cells append this close
        /// step with SaveChanges to get their edits written.
        /// </summary>
        private const string Save = "<CloseWorkbook SESSION='x' ExcelEndSessionSave='SaveChanges'/>";

        /// <summary>
        /// Sheet1 holds a header row (Name, Age) and two data rows (ann 31, bob 42); the "Other!A1"
        /// pair adds a second sheet, Other, after Sheet1.
        /// </summary>
        private static TaskFixture WithPeople()
        {
            var task = new TaskFixture();
            task.Workbook("in.xlsx", null, "A1", "Name", "B1", "Age", "A2", "ann", "B2", "31", "A3", "bob", "B3", "42", "Other!A1", "other");
            return task;
        }

        /// <summary>
        /// Reads each address's displayed text from the saved in.xlsx; a null sheet falls through
        /// to the first worksheet in TaskFixture.Cell.
        /// </summary>
        private static string[] Cells(TaskFixture task, string sheet, params string[] addresses) => addresses.Select(a => TaskFixture.Cell(task.PathOf("in.xlsx"), a, sheet)).ToArray();

        /// <summary>
        /// Joins each row's values with "|", so a row holding ann and 31 becomes "ann|31".
        /// </summary>
        private static string[] Rows(DataTable table) => table.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray();

        [Fact]
        public void SetCellWritesValuesOnTheActiveOrANamedWorksheetAndADelimitedList()
        {
            using (var task = WithPeople())
            {
                // The first SetCell writes C1 on the active sheet. The second addresses row 2,
                // column 1 (A2) on Other. The third splits "Oslo;Rome" on the semicolon and walks
                // down the column from C2, giving C2=Oslo and C3=Rome.
                task.Run(Open + @"<SetCell SESSION='x' CellTypeMode='Reference' ResultCellReference='C1' ResultNewValue='City'/>
                                  <SetCell SESSION='x' CellTypeMode='Position' ResultCellRow='2' ResultCellColumn='1' ResultNewValue='in other' TypeWorksheet='Specific' Worksheet='Other'/>
                                  <SetCell SESSION='x' SetterType='DelimitedList' CellTypeMode='Reference' ResultCellReference='C2' ContentText='Oslo;Rome' DelimiterType='Semicolon' ListTravers='Column'/>" + Save);
                Assert.Equal(new[] { "City", "Oslo", "Rome" }, Cells(task, "Sheet1", "C1", "C2", "C3"));
                Assert.Equal("in other", Cells(task, "Other", "A2")[0]);
            }
        }

        [Fact]
        public void GetCellAndCellsToDatasetReadRangesThatDatasetToCellsAndSetCellWriteBack()
        {
            using (var task = WithPeople())
            {
                // The GetCell range runs from A1 to the detected last cell, and FirstRowColumn
                // turns row 1 into column names, so people has only the two data rows.
                // CellsToDataset reads rows 2–3, columns 1–2 with no header, so raw's first column
                // is named "A". These expectations are asserted below.
                task.Run(Open + @"<GetCell SESSION='x' CellTypeMode='ReferenceRange' ResultStartCell='A1' LastCellAuto='true' FirstRowColumn='true' Dataset='people'/>
                                  <CellsToDataset SESSION='x' CellTypeMode='Position' ResultStartRow='2' ResultStartColumn='1' ResultEndRow='3' ResultEndColumn='2' Dataset='raw'/>
                                  <DatasetToCells SESSION='x' CellTypeMode='Reference' ResultStartCell='D1' ColumnName='true' Dataset='people'/>
                                  <SetCell SESSION='x' SetterType='Dataset' CellTypeMode='Position' ResultStartRow='1' ResultStartColumn='7' Dataset='raw'/>" + Save);
                Assert.Equal(new[] { "ann|31", "bob|42" }, Rows(task.Runner.Datasets["people"]));
                Assert.Equal("A", task.Runner.Datasets["raw"].Columns[0].ColumnName);
                // DatasetToCells at D1 with ColumnName writes the header first: D1=Name, D2=ann,
                // D3=bob. SetCell in Dataset mode starts at row 1, column 7 (G1) with no header
                // row: G1=ann, G2=bob.
                Assert.Equal(new[] { "Name", "ann", "bob", "ann", "bob" }, Cells(task, "Sheet1", "D1", "D2", "D3", "G1", "G2"));
            }
        }

        [Fact]
        public void GetCellReadsAValueOrItsFormattedText()
        {
            using (var task = new TaskFixture())
            {
                // Built directly with EPPlus because TaskFixture.Workbook stores only strings and
                // cannot set a number format; 0.5 under "0%" displays as "50%".
                using (var package = new OfficeOpenXml.ExcelPackage())
                {
                    var cell = package.Workbook.Worksheets.Add("Sheet1").Cells["A1"];
                    cell.Value = 0.5;
                    cell.Style.Numberformat.Format = "0%";
                    package.SaveAs(new FileInfo(task.PathOf("in.xlsx")));
                }
                // No close step is needed here because only variables are checked. The plain read
                // yields "0.5"; the read with Fomatted='true' yields the displayed "50%".
                task.Run(Open + @"<GetCell SESSION='x' ResultCellReference='A1' ResultWorksheetVariable='value'/>
                                  <GetCell SESSION='x' ResultCellReference='A1' Fomatted='true' ResultWorksheetVariable='text'/>");
                Assert.Equal(new[] { "0.5", "50%" }, new[] { task.Runner.Variables["value"], task.Runner.Variables["text"] });
            }
        }

        [Fact]
        public void ActivateCellSelectsARangeThatGetActiveCellReadsBack()
        {
            using (var task = WithPeople())
            {
                // Variables are declared before GetActiveCell writes into them by name. Rows 2–3
                // and columns 1–2 select A2:B3. The second GetActiveCell sends both corners to the
                // same row and column variables, and the asserted values 3 and 2 are those of the
                // right corner.
                task.Run(Open + @"<Variable Name='left'/><Variable Name='right'/><Variable Name='row'/><Variable Name='column'/>
                                  <ActivateCell SESSION='x' CellTypeMode='PositionRange' ResultCellLeftRow='2' ResultCellLeftColumn='1' ResultCellRightRow='3' ResultCellRightColumn='2'/>
                                  <GetActiveCell SESSION='x' CellTypeMode='ReferenceRange' ResultCellLeft='left' ResultCellRight='right'/>
                                  <GetActiveCell SESSION='x' CellTypeMode='PositionRange' ResultCellLeftRow='row' ResultCellLeftColumn='column' ResultCellRightRow='row' ResultCellRightColumn='column'/>");
                Assert.Equal(new[] { "A2", "B3", "3", "2" }, new[] { "left", "right", "row", "column" }.Select(v => task.Runner.Variables[v]));
                // This second Run has no Open, yet still uses session 'x', so the test expects
                // sessions and variables to persist across Run calls on the same Runner; %right%
                // expands to B3 from the first run.
                task.Run(@"<ActivateCell SESSION='x' CellTypeMode='ReferenceRange' ResultCellLeft='%right%' ResultCellRight='C4'/>
                           <GetActiveCell SESSION='x' CellTypeMode='ReferenceRange' ResultCellLeft='left' ResultCellRight='right'/>");
                Assert.Equal(new[] { "B3", "C4" }, new[] { "left", "right" }.Select(v => task.Runner.Variables[v]));
            }
        }

        [Fact]
        public void AddWorksheetAddsSheetsBeforeOrAfterAndActivateWorksheetPicksOneThatGetActiveWorksheetReads()
        {
            using (var task = WithPeople())
            {
                task.Workbook("template.xlsx", null, "A1", "from template");
                // The asserted order Sheet1,First,Copied,Chart,Other follows if each added sheet
                // becomes active and the next is placed relative to it. Chart goes after Sheet1,
                // First before Chart, and Copied after First.
                task.Run(Open + @"<Variable Name='name'/><Variable Name='index'/>
                                  <AddWorksheet SESSION='x' WorkbookSheet='Chart' SheetType='WorksheetTypeChart' Type='After'/>
                                  <AddWorksheet SESSION='x' WorkbookSheet='First' Type='Before'/>
                                  <AddWorksheet SESSION='x' WorkbookSheet='Copied' SheetType='WorksheetTypeSpecific' WorkbookTemplate='{dir}/template.xlsx' Type='After'/>
                                  <ActivateWorksheet SESSION='x' Worksheet='Other'/>
                                  <GetActiveWorksheet SESSION='x' SetWorksheetVariable='true' ResultWorksheet='name'/>
                                  <ActivateWorksheet SESSION='x' Columns='Index' WorksheetIndex='3'/>
                                  <GetActiveWorksheet SESSION='x' SetIndexVariable='true' ResultIndex='index'/>" + Save);
                Assert.Equal(new[] { "Other", "3" }, new[] { task.Runner.Variables["name"], task.Runner.Variables["index"] });
                // Sheet order is read from the saved file.
                using (var package = TaskFixture.Open(task.PathOf("in.xlsx")))
                {
                    Assert.Equal("Sheet1,First,Copied,Chart,Other", string.Join(",", package.Workbook.Worksheets.Select(s => s.Name)));
                }
                // The sheet added with WorksheetTypeSpecific takes its contents from
                // template.xlsx's A1.
                Assert.Equal("from template", Cells(task, "Copied", "A1")[0]);
            }
        }

        [Fact]
        public void RunMacroSavesTheWorkbookAsTheSaveFileAndRefusesAnExistingOne()
        {
            using (var task = WithPeople())
            {
                // RunMacro has no SESSION: it opens POpenFile itself and writes the result to
                // SaveFile. The test expects Other to be the active sheet with B2 as its active
                // cell.
                const string Macro = "<RunMacro POpenFile='{dir}/in.xlsx' MacroName='Fill' TypeWorksheet='SpecificWorksheet' Worksheet='Other' CellRef='B2' SaveFile='{dir}/out.xlsx'/>";
                task.Run(Macro);
                using (var package = TaskFixture.Open(task.PathOf("out.xlsx")))
                {
                    // View.ActiveTab counts from zero while this Worksheets indexer counts from
                    // one, hence the +1.
                    Assert.Equal("Other", package.Workbook.Worksheets[package.Workbook.View.ActiveTab + 1].Name);
                    Assert.Equal("B2", package.Workbook.Worksheets["Other"].View.ActiveCell);
                }
                // The second run targets the out.xlsx written by the first, so it is expected to
                // be refused with FileExists.
                var exception = Assert.IsType<ActivityException>(task.Fails(Macro));
                Assert.Equal(ExcelError.FileExists, exception.ErrorCode);
            }
        }

        [Fact]
        public void AnExcelStepOpensItsOwnWorkbookAndSavesItAtItsEnd()
        {
            using (var task = WithPeople())
            {
                // The step carries its own connection attributes instead of a SESSION. Workbook is
                // built from the %dir% variable, SaveFile from {dir}. The edit lands only in
                // out.xlsx, and in.xlsx keeps "Name" in A1.
                task.Run("<Variable Name='dir' Value='{dir}'/><SetCell ResourceTypeConnection='Client' Workbook='%dir%/in.xlsx' ExcelEndSessionSave='SaveChanges' SaveFile='{dir}/out.xlsx' CellTypeMode='Reference' ResultCellReference='A1' ResultNewValue='Who'/>");
                Assert.Equal("Who", TaskFixture.Cell(task.PathOf("out.xlsx"), "A1"));
                Assert.Equal("Name", Cells(task, null, "A1")[0]);
            }
        }
    }
}
