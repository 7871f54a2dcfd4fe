/*
 * Checks the steps that open, create and close workbooks, in both the session and the native
 * variants. It covers passwords, templates, CSV output, and the error codes for missing or already
 * existing files. Each test writes its inputs into its own fixture folder and runs the steps. It
 * then reopens the outputs from disk, or checks the ActivityException's ErrorCode.
 */
using System.IO;
using BelveNex.Plugins.Excel.Actions;
using Xunit;

namespace BelveNex.Plugins.Excel.Tests
{
    public class WorkbookTests
    {
        [Fact]
        public void RunnerStartsThePluginRuntime()
        {
            using (var task = new TaskFixture())
            {
                // No step is run; constructing the fixture's runner is enough to produce this
                // line.
                Assert.Contains("Plugin ExcelPlugin started (ExcelPluginRuntime)", task.Output);
            }
        }

        [Fact]
        public void ConnectWorkbookOpensWithPasswordAndCloseSavesToSaveFile()
        {
            using (var task = new TaskFixture())
            {
                task.Workbook("in.xlsx", "pw", "A1", "hello");
                // The path comes from the %dir% variable. Closing with SaveFile writes out.xlsx
                // and is expected to keep the pw password, since the check below opens it with pw.
                task.Run(@"<Variable Name='dir' Value='{dir}'/>
                           <ConnectWorkbook SESSION='s' ConnectionType='OpenExisting' Workbook='%dir%/in.xlsx' OpenPassword='pw'/>
                           <CloseWorkbook SESSION='s' ExcelEndSessionSave='SaveChanges' SaveFile='{dir}/out.xlsx'/>");
                Assert.Equal("hello", TaskFixture.Cell(task.PathOf("out.xlsx"), "A1", password: "pw"));
                // Closing ends session 's', so a second close on the same name is expected to fail
                // with "No session".
                Assert.Contains("No session", task.Fails("<CloseWorkbook SESSION='s'/>").Message);
            }
        }

        [Fact]
        public void ConnectWorkbookCreatesFromTemplateAddingTheExtension()
        {
            using (var task = new TaskFixture())
            {
                task.Workbook("template.xlsx", null, "A1", "from template");
                // Workbook is given without an extension, and new.xlsx is expected to hold the
                // template's A1 after a close with no save option.
                task.Run(@"<ConnectWorkbook SESSION='s' ConnectionType='CreateNew' Workbook='{dir}/new' WorkbookTemplate='{dir}/template.xlsx'/>
                           <CloseWorkbook SESSION='s'/>");
                Assert.Equal("from template", TaskFixture.Cell(task.PathOf("new.xlsx"), "A1"));
            }
        }

        [Fact]
        public void OpenWorkbookAndCreateWorkbookPutTheirWorkbookInTheSession()
        {
            using (var task = new TaskFixture())
            {
                task.Workbook("in.xlsx", null, "B2", "kept");
                // Sessions c and o are open at the same time; each close saves only its own
                // workbook, o to copy.xlsx and c to its own path.
                task.Run(@"<CreateWorkbook SESSION='c' Workbook='{dir}/created.xlsx'/>
                           <OpenWorkbook SESSION='o' Workbook='{dir}/in.xlsx'/>
                           <CloseWorkbook SESSION='o' ExcelEndSessionSave='SaveChanges' SaveFile='{dir}/copy.xlsx'/>
                           <CloseWorkbook SESSION='c' ExcelEndSessionSave='SaveChanges'/>");
                Assert.True(File.Exists(task.PathOf("created.xlsx")));
                Assert.Equal("kept", TaskFixture.Cell(task.PathOf("copy.xlsx"), "B2"));

                // CreateWorkbook on an existing file without WorkbookExist is refused with
                // CreateWorkbookFailed, and in.xlsx keeps its content.
                var refused = Assert.IsType<ActivityException>(task.Fails("<CreateWorkbook SESSION='x' Workbook='{dir}/in.xlsx'/>"));
                Assert.Equal(ExcelError.CreateWorkbookFailed, refused.ErrorCode);
                Assert.Equal("kept", TaskFixture.Cell(task.PathOf("in.xlsx"), "B2"));
                // With WorkbookExist='true' the new, empty workbook replaces in.xlsx, so B2 reads
                // "".
                task.Run("<CreateWorkbook SESSION='y' Workbook='{dir}/in.xlsx' WorkbookExist='true'/><CloseWorkbook SESSION='y'/>");
                Assert.Equal("", TaskFixture.Cell(task.PathOf("in.xlsx"), "B2"));
            }
        }

        [Fact]
        public void ConnectWorkbookNativeOpensWithPasswordAndSavesInPlace()
        {
            using (var task = new TaskFixture())
            {
                task.Workbook("in.xlsx", "pw", "A1", "secret");
                // Saving in place without a SaveFile is expected to keep the file encrypted, since
                // it is read back with pw.
                task.Run(@"<ConnectWorkbookNative SESSION='s' ConnectionType='Open' Workbook='{dir}/in.xlsx' OpenPassword='pw'/>
                           <CloseWorkbookNative SESSION='s' ExcelEndSessionSave='Save'/>");
                Assert.Equal("secret", TaskFixture.Cell(task.PathOf("in.xlsx"), "A1", password: "pw"));
            }
        }

        [Fact]
        public void ConnectWorkbookNativeCreatesCsvFromPasswordTemplate()
        {
            using (var task = new TaskFixture())
            {
                // The template is encrypted with tp, and A1 holds a comma so the CSV must quote
                // it.
                task.Workbook("template.xlsx", "tp", "A1", "a,b", "B1", "2");
                // Creating new.csv from the encrypted template and saving writes CSV text.
                // Reopening that CSV and saving with SaveFile converts it back to .xlsx.
                task.Run(@"<ConnectWorkbookNative SESSION='s' ConnectionType='Create' Workbook='{dir}/new.csv' WorkbookTemplate='{dir}/template.xlsx' TemplatePassword='tp'/>
                           <CloseWorkbookNative SESSION='s' ExcelEndSessionSave='Save'/>
                           <ConnectWorkbookNative SESSION='s' ConnectionType='Open' Workbook='{dir}/new.csv'/>
                           <CloseWorkbookNative SESSION='s' ExcelEndSessionSave='Save' SaveFile='{dir}/back.xlsx'/>");
                // The field holding a comma is quoted, and the line ends in CRLF.
                Assert.Equal("\"a,b\",2\r\n", File.ReadAllText(task.PathOf("new.csv")));
                Assert.Equal("a,b", TaskFixture.Cell(task.PathOf("back.xlsx"), "A1"));
            }
        }

        [Fact]
        public void CloseWorkbookNativeWithoutSavingWritesNothing()
        {
            using (var task = new TaskFixture())
            {
                // A created workbook closed without a save option leaves no file on disk.
                task.Run(@"<ConnectWorkbookNative SESSION='s' ConnectionType='Create' Workbook='{dir}/new.xlsx'/>
                           <CloseWorkbookNative SESSION='s'/>");
                Assert.False(File.Exists(task.PathOf("new.xlsx")));
            }
        }

        /// <summary>
        /// Each row pairs a step list with its expected error code. The native Create on '{dir}/in'
        /// is expected to clash with in.xlsx, so the extension is taken as added. Saving to the
        /// path of the open file itself is refused too.
        /// </summary>
        [Theory]
        [InlineData("<ConnectWorkbook SESSION='s' Workbook='{dir}/missing.xlsx'/>", ExcelError.FileNotFound)]
        [InlineData("<ConnectWorkbook SESSION='s' ConnectionType='CreateNew' Workbook='{dir}/in.xlsx'/>", ExcelError.FileExists)]
        [InlineData("<ConnectWorkbook SESSION='s' Workbook='{dir}/in.xlsx'/><CloseWorkbook SESSION='s' ExcelEndSessionSave='SaveChanges' SaveFile='{dir}/in.xlsx'/>", ExcelError.FileExists)]
        [InlineData("<ConnectWorkbookNative SESSION='s' ConnectionType='Open' Workbook='{dir}/missing.xlsx'/>", ExcelError.ExceptionFileNotFound)]
        [InlineData("<ConnectWorkbookNative SESSION='s' ConnectionType='Create' Workbook='{dir}/in'/>", ExcelError.Fileexists)]
        [InlineData("<ConnectWorkbookNative SESSION='s' Workbook='{dir}/in.xlsx'/><CloseWorkbookNative SESSION='s' ExcelEndSessionSave='Save' SaveFile='{dir}/in.xlsx'/>", ExcelError.CantSaveWorkbookCheckOverwrite)]
        public void WorkbookStepsRefuseMissingAndExistingFiles(string steps, ExcelError error)
        {
            using (var task = new TaskFixture())
            {
                // Called with no cells, so in.xlsx holds just an empty Sheet1; it exists only to
                // trigger the "already exists" cases.
                task.Workbook("in.xlsx");
                var exception = Assert.IsType<ActivityException>(task.Fails(steps));
                Assert.Equal(error, exception.ErrorCode);
            }
        }
    }
}
