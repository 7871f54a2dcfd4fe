/*
 * Each test builds a fresh fixture from WithPeople, runs a short XML task of plugin steps through
 * it, and then checks either the saved workbook file or the runner's Variables and Datasets. Step
 * attributes become settings of the step by name, while SESSION is kept apart as the session name,
 * so steps that pass SESSION='s' work on the workbook that Open connected. Tests that read the
 * file on disk end with Save, because Cell reads the file and only sees what a save wrote. Tests
 * that check only variables or datasets leave Save out.
 */
using System.Linq;
using BelveNex.Plugins.Excel.Actions;
using Xunit;

namespace BelveNex.Plugins.Excel.Tests
{
    public class CellNativeTests
    {
        private const string Open = "<ConnectWorkbookNative SESSION='s' ConnectionType='Open' Workbook='{dir}/in.xlsx'/>";
        /// <summary>
        /// Closes session s and writes the workbook, which the file-reading asserts depend on.
        /// </summary>
        private const string Save = "<CloseWorkbookNative SESSION='s' ExcelEndSessionSave='Save'/>";

        private static TaskFixture WithPeople()
        {
            var task = new TaskFixture();
            // The seeded values, as the asserts read them back: the first sheet has the header
            // Name and Age, then ann 31 and bob 42 in rows 2 and 3, and sheet Other holds "bob's"
            // in C2.
            task.Workbook("in.xlsx", null, "A1", "Name", "B1", "Age", "A2", "ann", "B2", "31", "A3", "bob", "B3", "42", "Other!C2", "bob's");
            return task;
        }

        /// <summary>
        /// Reads from the file, not from the open session; without a sheet name the asserts use it
        /// for the first sheet.
        /// </summary>
        private static string Cell(TaskFixture task, string address, string sheet = null) => TaskFixture.Cell(task.PathOf("in.xlsx"), address, sheet);

        [Fact]
        public void SetCellNativeWritesByReferenceAndPositionAndClearsOnEmptyValue()
        {
            using (var task = WithPeople())
            {
                // Position row 2, column 3 is C2 (CellReference.Of gives "C" + 2). An empty
                // ResultNewValue leaves A2 as "" instead of "ann".
                task.Run(Open + @"<SetCellNative SESSION='s' CellTypeMode='Reference' ResultCellReference='C1' ResultNewValue='City'/>
                                  <SetCellNative SESSION='s' CellTypeMode='Position' ResultCellRow='2' ResultCellColumn='3' ResultNewValue='Oslo' TypeWorksheet='Specific' Worksheet='Other'/>
                                  <SetCellNative SESSION='s' CellTypeMode='Reference' ResultCellReference='A2' ResultNewValue=''/>" + Save);
                Assert.Equal("City", Cell(task, "C1"));
                Assert.Equal("Oslo", Cell(task, "C2", "Other"));
                Assert.Equal("", Cell(task, "A2"));
            }
        }

        [Fact]
        public void SetCellNativeWritesADelimitedListAlongARow()
        {
            using (var task = WithPeople())
            {
                // The start is row 5, column 2, which is B5. The text is split on the custom "|"
                // and laid along the row, so x, y and z land in B5, C5 and D5.
                task.Run(Open + @"<SetCellNative SESSION='s' SetterType='List' CellTypeMode='Position' ResultStartRow='5' ResultStartColumn='2' ContentText='x|y|z' DelimiterType='Custom' CustomDelimiter='|' ListTravers='Row'/>" + Save);
                Assert.Equal(new[] { "x", "y", "z" }, new[] { "B5", "C5", "D5" }.Select(a => Cell(task, a)));
            }
        }

        [Fact]
        public void GetCellNativeReadsARangeWithHeaderAndSetCellNativeWritesItBackWithAndWithoutColumnNames()
        {
            using (var task = WithPeople())
            {
                // With FirstRowColumn the first row becomes the column names, so the dataset has
                // Name and Age and two data rows, with bob and "42" as text in the second.
                // ColumnName='true' writes that header to D1 before the data in D2 and D3. The
                // position write at row 1, column 7 has no header, so ann lands in G1.
                task.Run(Open + @"<GetCellNative SESSION='s' CellTypeMode='ReferenceDataset' ResultStartCell='A1' LastCellAuto='true' FirstRowColumn='true' Dataset='people'/>
                                  <SetCellNative SESSION='s' SetterType='Dataset' CellTypeMode='Reference' ResultStartCell='D1' ColumnName='true' Dataset='people'/>
                                  <SetCellNative SESSION='s' SetterType='Dataset' CellTypeMode='Position' ResultStartRow='1' ResultStartColumn='7' Dataset='people'/>" + Save);
                var people = task.Runner.Datasets["people"];
                Assert.Equal(new[] { "Name", "Age" }, people.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
                Assert.Equal(new object[] { "bob", "42" }, people.Rows[1].ItemArray);
                Assert.Equal(new[] { "Name", "ann", "bob" }, new[] { "D1", "D2", "D3" }.Select(a => Cell(task, a)));
                Assert.Equal(new[] { "ann", "bob" }, new[] { "G1", "G2" }.Select(a => Cell(task, a)));
            }
        }

        [Fact]
        public void GetCellNativeReadsOneCellAndAPositionRangeWithoutHeaderOnANamedWorksheet()
        {
            using (var task = WithPeople())
            {
                // A Variable step without Value declares v as empty so it can take the result; row
                // 3, column 2 is B3, which holds 42. The range covering rows 1–2 and columns 1–3
                // on Other has no header row, so its columns are named A, B and C. Its second row
                // is "", "", "bob's" because only C2 has a value.
                task.Run(Open + @"<Variable Name='v'/>
                                  <GetCellNative SESSION='s' CellTypeMode='Position' ResultCellRow='3' ResultCellColumn='2' ResultWorksheetVariable='v'/>
                                  <GetCellNative SESSION='s' CellTypeMode='PositionDataset' ResultStartRow='1' ResultStartColumn='1' ResultEndRow='2' ResultEndColumn='3' TypeWorksheet='Specific' Worksheet='Other' Dataset='other'/>");
                Assert.Equal("42", task.Runner.Variables["v"]);
                var other = task.Runner.Datasets["other"];
                Assert.Equal(new[] { "A", "B", "C" }, other.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
                Assert.Equal(new object[] { "", "", "bob's" }, other.Rows[1].ItemArray);
            }
        }

        [Fact]
        public void ActivateCellNativeSelectsARangeThatGetActiveCellNativeReadsBack()
        {
            using (var task = WithPeople())
            {
                // %corner% is replaced with B2 from the Variable step before ActivateCellNative
                // uses it. Selecting B2:C4 then reads back as left B2 and right C4, and the active
                // cell B2 gives row 2 and column 2. The result variables are declared first, since
                // an undeclared one makes the step fail.
                task.Run(Open + @"<Variable Name='left'/><Variable Name='right'/><Variable Name='row'/><Variable Name='column'/><Variable Name='corner' Value='B2'/>
                                  <ActivateCellNative SESSION='s' CellTypeMode='ReferenceRange' ResultCellLeft='%corner%' ResultCellRight='C4'/>
                                  <GetActiveCellNative SESSION='s' CellTypeMode='ReferenceRange' ResultCellLeft='left' ResultCellRight='right'/>
                                  <GetActiveCellNative SESSION='s' CellTypeMode='Position' ResultCellRow='row' ResultCellColumn='column'/>" + Save);
                Assert.Equal(new[] { "B2", "C4", "2", "2" }, new[] { "left", "right", "row", "column" }.Select(v => task.Runner.Variables[v]));
                using (var package = TaskFixture.Open(task.PathOf("in.xlsx")))
                {
                    // The selection is kept in the sheet's view, so it survives the save.
                    Assert.Equal("B2:C4", package.Workbook.Worksheets[1].View.SelectedRange);
                }
            }
        }

        [Fact]
        public void GetActiveCellNativeRefusesAnUndeclaredVariable()
        {
            using (var task = WithPeople())
            {
                // No Variable step declares "nope", so the step fails before writing a result.
                Assert.Contains("not declared", task.Fails(Open + "<GetActiveCellNative SESSION='s' ResultCellReference='nope'/>").Message);
            }
        }

        [Fact]
        public void GetCellReferenceNativeConvertsBothWays()
        {
            using (var task = WithPeople())
            {
                // AB12 gives row 12 and column 1×26+2 = 28. Going the other way, column 27 gives
                // (27−1)%26 = 0, which is A, then (27−1)/26 = 1, which is A again, so the
                // reference is AA3. Row, column and reference are never declared, yet the asserts
                // find them set, so these result settings skip the declaration check.
                task.Run(Open + @"<Variable Name='cell' Value='AB12'/>
                                  <GetCellReferenceNative SESSION='s' CellTypeMode='Reference' ResultCellReference='%cell%' ResultCellRowVariable='row' ResultCellColumnVariable='column'/>
                                  <GetCellReferenceNative SESSION='s' CellTypeMode='Position' ResultCellRow='3' ResultCellColumn='27' ResultCellReferenceVariable='reference'/>");
                Assert.Equal(new[] { "12", "28", "AA3" }, new[] { "row", "column", "reference" }.Select(v => task.Runner.Variables[v]));
            }
        }

        [Fact]
        public void InsertCellAndDeleteCellShiftTheOtherCells()
        {
            using (var task = WithPeople())
            {
                // Inserting at A1 with ShiftRight moves Name and Age to B1 and C1 and leaves A1
                // empty. Deleting row 2, column 1 (A2) with ShiftUp pulls bob from A3 up to A2 and
                // empties A3.
                task.Run(Open + @"<InsertCell SESSION='s' CellTypeMode='Reference' ResultCellReference='A1' InsertCellType='ShiftRight'/>
                                  <DeleteCell SESSION='s' CellTypeMode='Position' ResultCellRow='2' ResultCellColumn='1' DeleteCellType='ShiftUp'/>" + Save);
                Assert.Equal(new[] { "", "Name", "Age" }, new[] { "A1", "B1", "C1" }.Select(a => Cell(task, a)));
                Assert.Equal(new[] { "bob", "" }, new[] { "A2", "A3" }.Select(a => Cell(task, a)));
            }
        }

        [Fact]
        public void DeleteCellClearsContentsOnTheActiveAndOnANamedWorksheet()
        {
            using (var task = WithPeople())
            {
                // Clearing contents does not shift cells, so A3 still holds bob, unlike the
                // ShiftUp case.
                task.Run(Open + @"<DeleteCell SESSION='s' CellTypeMode='Reference' ResultCellReference='A2' DeleteContentType='Content'/>
                                  <DeleteCell SESSION='s' CellTypeMode='Position' ResultCellRow='2' ResultCellColumn='3' DeleteContentType='Content' TypeWorksheet='Specific' Worksheet='Other'/>" + Save);
                Assert.Equal(new[] { "", "bob" }, new[] { "A2", "A3" }.Select(a => Cell(task, a)));
                Assert.Equal("", Cell(task, "C2", "Other"));
            }
        }

        [Fact]
        public void SearchCellValueFindsTextInAllWorksheetsOrInANamedOne()
        {
            using (var task = WithPeople())
            {
                // "BOB" matches both "bob" and "bob's", so the search ignores case and finds text
                // inside a cell value. Each result row holds the address, the value and the sheet.
                // The second search, limited to the sheet named by %sheet%, finds only C2 on
                // Other, so it returns one row.
                task.Run(Open + @"<SearchCellValue SESSION='s' SearchWorkSheetType='All' SearchText='BOB' Dataset='all'/>
                                  <Variable Name='sheet' Value='Other'/>
                                  <SearchCellValue SESSION='s' SearchWorkSheetType='Text' WorkbookSheet='%sheet%' SearchText='bob' Dataset='other'/>");
                Assert.Equal(new[] { "A3|bob|Sheet1", "C2|bob's|Other" }, task.Runner.Datasets["all"].Rows.Cast<System.Data.DataRow>().Select(r => string.Join("|", r.ItemArray)));
                Assert.Equal(1, task.Runner.Datasets["other"].Rows.Count);
            }
        }

        [Fact]
        public void AddHyperlinkPutsALinkWithDisplayTextAndTooltip()
        {
            using (var task = WithPeople())
            {
                // Row 1, column 4 is D1.
                task.Run(Open + "<AddHyperlink SESSION='s' CellTypeMode='Position' ResultCellRow='1' ResultCellColumn='4' URL='https://example.org/' TextDisplay='site' TextTooltipDisplay='tip'/>" + Save);
                using (var package = TaskFixture.Open(task.PathOf("in.xlsx")))
                {
                    var cell = package.Workbook.Worksheets[1].Cells["D1"];
                    // IsType checks for exactly ExcelHyperLink, the EPPlus link type that carries
                    // the tooltip the assert reads.
                    var link = Assert.IsType<OfficeOpenXml.ExcelHyperLink>(cell.Hyperlink);
                    Assert.Equal(new[] { "https://example.org/", "site", "tip" }, new[] { link.AbsoluteUri, cell.Text, link.ToolTip });
                }
            }
        }

        [Fact]
        public void ACellStepOpensItsOwnWorkbookAndSavesItAtItsEnd()
        {
            using (var task = WithPeople())
            {
                // With no SESSION, the step opens the file named by Workbook itself (%dir% is
                // expanded from the Variable step), and ExcelEndSessionSave='Save' writes the file
                // when the step ends. Cell therefore sees "Who" without a CloseWorkbookNative
                // step.
                task.Run(@"<Variable Name='dir' Value='{dir}'/><SetCellNative ResourceTypeConnection='Local' Workbook='%dir%/in.xlsx' ExcelEndSessionSave='Save' CellTypeMode='Reference' ResultCellReference='A1' ResultNewValue='Who'/>");
                Assert.Equal("Who", Cell(task, "A1"));
            }
        }

        [Fact]
        public void CellStepsRefuseAMissingWorksheetOrWorkbook()
        {
            using (var task = WithPeople())
            {
                // A missing sheet in an open session fails with ExportExcelFail, and a missing
                // file fails with UnableToOpenFile. The second task runs on the same fixture
                // without Open, since the step opens its own workbook.
                var exception = Assert.IsType<ActivityException>(task.Fails(Open + "<GetCellNative SESSION='s' ResultCellReference='A1' TypeWorksheet='Specific' Worksheet='Nope'/>"));
                Assert.Equal(ExcelError.ExportExcelFail, exception.ErrorCode);
                exception = Assert.IsType<ActivityException>(task.Fails("<InsertCell ResourceTypeConnection='Local' Workbook='{dir}/missing.xlsx' ResultCellReference='A1'/>"));
                Assert.Equal(ExcelError.UnableToOpenFile, exception.ErrorCode);
            }
        }
    }
}
