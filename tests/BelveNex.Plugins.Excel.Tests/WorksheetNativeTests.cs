/*
 * Checks the native worksheet steps: add, activate, read back, list, hide and unhide, copy, move,
 * rename and remove. Most tests open in.xlsx as session 's', run their steps and close with Save.
 * The last test gives each step its own connection instead, so each step opens and saves the file
 * itself. Names reads the saved sheet order back from disk as a comma-joined string.
 */
using System.Data;
using System.Linq;
using BelveNex.Plugins.Excel.Actions;
using Xunit;

namespace BelveNex.Plugins.Excel.Tests
{
    public class WorksheetNativeTests
    {
        private const string Open = "<ConnectWorkbookNative SESSION='s' ConnectionType='Open' Workbook='{dir}/in.xlsx'/>";
        private const string Save = "<CloseWorkbookNative SESSION='s' ExcelEndSessionSave='Save'/>";

        private static TaskFixture WithSheets()
        {
            var task = new TaskFixture();
            // Three sheets in order, Sheet1, Two and Three, each with its own text in A1.
            task.Workbook("in.xlsx", null, "A1", "one", "Two!A1", "two", "Three!A1", "three");
            return task;
        }

        /// <summary>
        /// Reads from disk, so it sees only changes that a step has saved.
        /// </summary>
        private static string Names(TaskFixture task, string path = "in.xlsx")
        {
            using (var package = TaskFixture.Open(task.PathOf(path)))
            {
                return string.Join(",", package.Workbook.Worksheets.Select(s => s.Name));
            }
        }

        [Fact]
        public void AddWorksheetNativeAddsAfterOrBeforeTheActiveWorksheetOrFromATemplate()
        {
            using (var task = WithSheets())
            {
                task.Workbook("template.xlsx", null, "A1", "from template");
                // The asserted order Sheet1,Copied,Before,After,Two,Three follows if each added
                // sheet becomes active. After goes after Sheet1, Before goes before After, and
                // Copied goes before Before.
                task.Run(Open + @"<AddWorksheetNative SESSION='s' WorkbookSheet='After' Type='After'/>
                                  <AddWorksheetNative SESSION='s' WorkbookSheet='Before' Type='Before'/>
                                  <AddWorksheetNative SESSION='s' SheetType='AddWorksheetTemplate' WorkbookSheet='Copied' WorkbookTemplate='{dir}/template.xlsx' Type='Before'/>" + Save);
                Assert.Equal("Sheet1,Copied,Before,After,Two,Three", Names(task));
                Assert.Equal("from template", TaskFixture.Cell(task.PathOf("in.xlsx"), "A1", "Copied"));
            }
        }

        [Fact]
        public void AddWorksheetNativeIsRefusedForACsvWorkbook()
        {
            using (var task = new TaskFixture())
            {
                // A workbook created as .csv is expected to refuse a new worksheet with
                // InvalidWorksheetforCsv.
                var exception = Assert.IsType<ActivityException>(task.Fails(@"<ConnectWorkbookNative SESSION='s' ConnectionType='Create' Workbook='{dir}/new.csv'/>
                                                                              <AddWorksheetNative SESSION='s' WorkbookSheet='x'/>"));
                Assert.Equal(ExcelError.InvalidWorksheetforCsv, exception.ErrorCode);
            }
        }

        [Fact]
        public void ActivateWorksheetNativeByNameOrIndexAndGetActiveWorksheetNativeReadsIt()
        {
            using (var task = WithSheets())
            {
                // Activating by WorksheetIndex 2 is expected to read back as "2" through
                // ResultIndex.
                task.Run(Open + @"<Variable Name='name'/><Variable Name='index'/>
                                  <ActivateWorksheetNative SESSION='s' Worksheet='Three'/>
                                  <GetActiveWorksheetNative SESSION='s' SetWorksheetVariable='true' ResultWorksheet='name'/>
                                  <ActivateWorksheetNative SESSION='s' Columns='Index' WorksheetIndex='2'/>
                                  <GetActiveWorksheetNative SESSION='s' SetIndexVariable='true' ResultIndex='index'/>");
                Assert.Equal(new[] { "Three", "2" }, new[] { task.Runner.Variables["name"], task.Runner.Variables["index"] });
            }
        }

        [Fact]
        public void ListWorksheetNativeShowsActiveAndHiddenWorksheets()
        {
            using (var task = WithSheets())
            {
                // Two stays hidden, while Three is hidden and then shown again.
                task.Run(Open + @"<HideUnhideWorksheetNative SESSION='s' WorkbookSheet='Two' Action='Hide'/>
                                  <HideUnhideWorksheetNative SESSION='s' WorkbookSheet='Three' Action='Hide'/>
                                  <HideUnhideWorksheetNative SESSION='s' WorkbookSheet='Three' Action='Unhide'/>
                                  <ListWorksheetNative SESSION='s' Dataset='sheets'/>");
                // Each row joins name, position from 1 and two flags. In the expected rows, the
                // third value is True only for Sheet1, the active sheet, and the fourth is False
                // only for the still-hidden Two.
                Assert.Equal(new[] { "Sheet1|1|True|True", "Two|2|False|False", "Three|3|False|True" },
                    task.Runner.Datasets["sheets"].Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
            }
        }

        [Fact]
        public void CopyWorksheetNativeCopiesFromThisOrAnotherWorkbook()
        {
            using (var task = WithSheets())
            {
                task.Workbook("other.xlsx", null, "Data!B2", "elsewhere");
                // The first copy duplicates Two inside the workbook. The second pulls sheet Data
                // from other.xlsx, where the fixture placed it after an empty Sheet1.
                task.Run(Open + @"<CopyWorksheetNative SESSION='s' WorkbookSheetSource='Two' WorkbookSheetDestination='TwoAgain'/>
                                  <CopyWorksheetNative SESSION='s' CopyWorkSheetType='OtherWorkbook' SourceWorkbook='{dir}/other.xlsx' WorkbookSheetSource='Data' WorkbookSheetDestination='Imported'/>" + Save);
                Assert.Equal("two", TaskFixture.Cell(task.PathOf("in.xlsx"), "A1", "TwoAgain"));
                Assert.Equal("elsewhere", TaskFixture.Cell(task.PathOf("in.xlsx"), "B2", "Imported"));
            }
        }

        [Fact]
        public void MoveRenameAndRemoveWorksheetNativeChangeTheWorksheetsInTheStepsOwnWorkbook()
        {
            using (var task = WithSheets())
            {
                // Connection attributes for a step that opens in.xlsx, changes it and saves it on
                // its own, without a session.
                const string Own = "ResourceTypeConnection='Local' Workbook='{dir}/in.xlsx' ExcelEndSessionSave='Save'";
                // From Sheet1,Two,Three, moving Three to the start gives Three,Sheet1,Two. Moving
                // Sheet1 to position Two gives Three,Two,Sheet1. Renaming Two to Second gives the
                // asserted Three,Second,Sheet1.
                task.Run($@"<MoveWorksheetNative {Own} WorkbookSheetSource='Three' MoveWorkSheetType='tostart'/>
                            <MoveWorksheetNative {Own} WorkbookSheetSource='Sheet1' MoveWorkSheetType='toposition' WorkbookSheetDestination='Two'/>
                            <RenameWorksheetNative {Own} WorkbookSheet='Two' WorkbookSheetNewName='Second'/>");
                Assert.Equal("Three,Second,Sheet1", Names(task));
                // Removing Three leaves Second,Sheet1.
                task.Run($"<RemoveWorksheetNative {Own} WorkbookSheet='Three'/>");
                Assert.Equal("Second,Sheet1", Names(task));
            }
        }
    }
}
