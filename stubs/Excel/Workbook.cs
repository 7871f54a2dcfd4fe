// Stand-in for Microsoft Excel's automation model: workbooks kept as EPPlus packages.
using System;
using System.Collections.Generic;
using System.IO;
using OfficeOpenXml;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbooks
    {
        internal List<Workbook> Items { get; } = new List<Workbook>();

        public Workbook Open(string Filename, object Password = null, object WriteResPassword = null)
        {
            var file = new FileInfo(Filename);
            if (!file.Exists)
            {
                // A missing file throws FileNotFoundException in this stub, where Excel raises a
                // COM error instead.
                throw new FileNotFoundException($"Excel can't find {Filename}.", Filename);
            }
            var password = Password as string;
            var package = string.IsNullOrEmpty(password) ? new ExcelPackage(file) : new ExcelPackage(file, password);
            return Track(new Workbook(this, package, file.FullName));
        }

        /// <summary>A new workbook: a copy of Template when one is given, else one empty sheet.</summary>
        public Workbook Add(object Template = null)
        {
            var template = Template as string;
            ExcelPackage package;
            if (string.IsNullOrEmpty(template))
            {
                package = new ExcelPackage();
                package.Workbook.Worksheets.Add("Sheet1");
            }
            else
            {
                package = new ExcelPackage(new MemoryStream(File.ReadAllBytes(template)));
            }
            return Track(new Workbook(this, package, null));
        }

        private Workbook Track(Workbook workbook)
        {
            // Loads the file now, as Excel does, so that a bad file or password fails here.
            _ = workbook.Package.Workbook.Worksheets.Count;
            Items.Add(workbook);
            return workbook;
        }
    }

    public class Workbook
    {
        private readonly Workbooks owner;

        internal Workbook(Workbooks owner, ExcelPackage package, string fullName)
        {
            this.owner = owner;
            Package = package;
            FullName = fullName;
            Worksheets = new Sheets(package.Workbook);
        }

        public Sheets Worksheets { get; }

        public Sheets Sheets => Worksheets;

        public Worksheet ActiveSheet => Worksheets[Package.Workbook.View.ActiveTab + 1];

        public string FullName { get; private set; }

        internal ExcelPackage Package { get; }

        public void Save()
        {
            if (FullName == null)
            {
                throw new InvalidOperationException("The workbook has never been saved: use SaveAs.");
            }
            SaveAs(FullName);
        }

        public void SaveAs(object Filename)
        {
            var file = new FileInfo((string)Filename);
            Package.SaveAs(file);
            FullName = file.FullName;
        }

        /// <summary>
        /// Leaving out SaveChanges closes without saving in this stub, where Excel would ask the
        /// user whether to save a changed workbook.
        /// </summary>
        public void Close(object SaveChanges = null)
        {
            if (SaveChanges is bool save && save)
            {
                Save();
            }
            Package.Dispose();
            owner.Items.Remove(this);
        }
    }
}
