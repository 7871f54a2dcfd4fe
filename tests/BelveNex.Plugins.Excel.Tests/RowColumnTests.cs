/*
 * Checks the native steps that insert, delete and auto-fit rows and columns, and that encrypt or
 * decrypt a workbook. Each test opens in.xlsx as native session 's', runs its steps and closes
 * with Save. The assertions then reopen the file from disk. Columns can be given by letter,
 * including through a %variable%.
 */
using System.Linq;
using BelveNex.Plugins.Excel.Actions;
using Xunit;

namespace BelveNex.Plugins.Excel.Tests
{
    public class RowColumnTests
    {
        private const string Open = "<ConnectWorkbookNative SESSION='s' ConnectionType='Open' Workbook='{dir}/in.xlsx'/>";
        private const string Save = "<CloseWorkbookNative SESSION='s' ExcelEndSessionSave='Save'/>";

        private static TaskFixture WithGrid()
        {
            var task = new TaskFixture();
            // Sheet1 holds a 2×2 grid a1, b1 / a2, b2; Other has o1 and o2 in A1 and B1.
            task.Workbook("in.xlsx", null, "A1", "a1", "B1", "b1", "A2", "a2", "B2", "b2", "Other!A1", "o1", "Other!B1", "o2");
            return task;
        }

        private static string[] Cells(TaskFixture task, string sheet, params string[] addresses) => addresses.Select(a => TaskFixture.Cell(task.PathOf("in.xlsx"), a, sheet)).ToArray();

        [Fact]
        public void InsertRowColumnInsertsRowsOnTheActiveSheetAndColumnsByLetterOnANamedOne()
        {
            using (var task = WithGrid())
            {
                // Inserting one row at 1 pushes a1 and a2 down to A2 and A3. Inserting two columns
                // at B on Other moves o2 from B1 to D1 and leaves B1 empty.
                task.Run(Open + @"<Variable Name='column' Value='B'/>
                                  <InsertRowColumn SESSION='s' RowColumnType='Row' StartIndex='1' TotalCount='1'/>
                                  <InsertRowColumn SESSION='s' RowColumnType='Column' StartIndex='%column%' TotalCount='2' TypeWorksheet='Specific' Worksheet='Other'/>" + Save);
                Assert.Equal(new[] { "", "a1", "a2" }, Cells(task, "Sheet1", "A1", "A2", "A3"));
                Assert.Equal(new[] { "o1", "", "o2" }, Cells(task, "Other", "A1", "B1", "D1"));
            }
        }

        [Fact]
        public void DeleteRowColumnDeletesRowsOrOnlyClearsColumns()
        {
            using (var task = WithGrid())
            {
                // Deleting row 1 shifts row 2 up, so B1 holds b2 and B2 is empty.
                // DeleteContentType='Content' then clears column A without shifting, so A1 is ""
                // while b2 stays in B1.
                task.Run(Open + @"<Variable Name='column' Value='A'/>
                                  <DeleteRowColumn SESSION='s' RowColumnType='Row' StartIndex='1' TotalCount='1'/>
                                  <DeleteRowColumn SESSION='s' RowColumnType='Column' StartIndex='%column%' TotalCount='1' DeleteContentType='Content'/>" + Save);
                Assert.Equal(new[] { "", "b2", "" }, Cells(task, "Sheet1", "A1", "B1", "B2"));
            }
        }

        [Fact]
        public void AutoFitRowColumnFitsColumnWidthsAndRowHeights()
        {
            using (var task = WithGrid())
            {
                // &#10; in the attribute gives real newlines, so B2 holds three lines; the column
                // fit takes its count from the %count% variable.
                task.Run(Open + @"<SetCellNative SESSION='s' CellTypeMode='Reference' ResultCellReference='A1' ResultNewValue='a text much wider than a column'/>
                                  <SetCellNative SESSION='s' CellTypeMode='Reference' ResultCellReference='B2' ResultNewValue='one&#10;two&#10;three'/>
                                  <Variable Name='count' Value='1'/>
                                  <AutoFitRowColumn SESSION='s' RowColumnType='Column' StartIndex='A' TotalCount='%count%'/>
                                  <AutoFitRowColumn SESSION='s' RowColumnType='Row' StartIndex='2' TotalCount='1'/>" + Save);
                using (var package = TaskFixture.Open(task.PathOf("in.xlsx")))
                {
                    var sheet = package.Workbook.Worksheets[1];
                    // Column A must end up more than twice as wide as the untouched column B.
                    Assert.True(sheet.Column(1).Width > 2 * sheet.Column(2).Width);
                    // Three lines are expected to fit exactly three default row heights.
                    Assert.Equal(3 * sheet.DefaultRowHeight, sheet.Row(2).Height);
                }
            }
        }

        [Fact]
        public void EncryptedWorkbookOpensOnlyWithItsPassword()
        {
            using (var task = WithGrid())
            {
                // Encrypt, using its own connection, saves in.xlsx under password pw.
                // GetCellNative then reopens it with that password and reads B2 into v.
                task.Run(@"<Encrypt ResourceTypeConnection='Local' Workbook='{dir}/in.xlsx' ExcelEndSessionSave='Save' EncryptionPassword='pw' EncryptionType='Agile'/>
                           <Variable Name='v'/>
                           <GetCellNative ResourceTypeConnection='Local' Workbook='{dir}/in.xlsx' OpenPassword='pw' ResultCellReference='B2' ResultWorksheetVariable='v'/>");
                Assert.Equal("b2", task.Runner.Variables["v"]);
                // The shared Open step gives no password, so connecting to the now-encrypted file
                // is expected to fail with ExceptionConnectWorkbook.
                var exception = Assert.IsType<ActivityException>(task.Fails(Open));
                Assert.Equal(ExcelError.ExceptionConnectWorkbook, exception.ErrorCode);
            }
        }

        [Fact]
        public void DecryptMakesTheWorkbookPlainWithItsPasswordOnly()
        {
            using (var task = new TaskFixture())
            {
                // in.xlsx is encrypted with pw from the start.
                task.Workbook("in.xlsx", "pw", "A1", "secret");
                const string OpenEncrypted = "<ConnectWorkbookNative SESSION='s' ConnectionType='Open' Workbook='{dir}/in.xlsx' OpenPassword='pw'/>";
                // Only the message is checked: a wrong Decrypt password must fail with text
                // mentioning "password".
                Assert.Contains("password", task.Fails(OpenEncrypted + "<Decrypt SESSION='s' OpenPassword='wrong'/>").Message);
                // After a correct Decrypt, Save writes the workbook unencrypted, which is why Cell
                // below reads it without a password.
                task.Run(OpenEncrypted + "<Decrypt SESSION='s' OpenPassword='pw'/>" + Save);
                Assert.Equal("secret", TaskFixture.Cell(task.PathOf("in.xlsx"), "A1"));
            }
        }
    }
}
