/*
 * Runs a macro in a workbook that is opened just for this step and closed again at the end; no
 * session is kept. It checks the save destination and the source file, then opens the workbook
 * through ExcelClient. Macro name, cell reference, worksheet choice and destination go to
 * RunExcelMacro in an ExcelMacroConstructs, and the workbook is closed with SaveChanges. If the
 * macro throws, the workbook is closed with default closing constructs before the exception is
 * rethrown.
 */
namespace BelveNex.Plugins.Excel.Runtime.Activities.Excel
{
	using System;
	using System.IO;
	using BelveNex.Plugins;
	using BelveNex.Plugins.Excel.Actions;
	using BelveNex.Plugins.Excel.ExcelClient;
	using BelveNex.Plugins.Runtime;
	using BelveNex.Resources.Plugins.Excel;
	using BelveNex.Plugins.Excel.Binders.Excel;

	[BelveNex.Plugins.Runtime.ActivityRuntime(Executes = typeof(BelveNex.Plugins.Excel.Activities.Excel.RunMacroActivity))]
	public class RunMacroRuntime : ActivityRuntime
	{
		protected override void ExecuteStep(ExecuteArgs args)
		{
			var binder = (RunMacroBinder)args.Binder;
			ExcelAction.CheckForExcelInstallation();
			ExcelBase excelBase = null;
			var workbook = binder.RPOpenFile;
			var macroName = binder.RMacroName;
			var saveFile = binder.RSaveFile;
			var cellRef = binder.CellRef;
			var worksheetSpecific = false;
			var worksheetName = string.Empty;
			// worksheetName stays empty and SpecificWorksheet stays false unless the binder
			// selects SpecificWorksheet.
			if (binder.TypeWorksheet == WorksheetType.SpecificWorksheet)
			{
				worksheetSpecific = true;
				worksheetName = binder.RWorksheet;
			}
			var saveExist = binder.WorkbookExist;
			// The destination check comes before the source check, so when both fail the
			// FileExists error is raised first.
			if (File.Exists(saveFile) && !saveExist)
			{
				Muffle(delegate
				{
					throw new ActivityException(ExcelError.FileExists, R.FileExist_f, saveFile);
				});
			}
			if (!File.Exists(workbook))
			{
				Muffle(delegate
				{
					throw new ActivityException(ExcelError.FileNotFound, R.FileNotFind);
				});
			}
			var server = new ExcelConstructs
			{
				Workbook = workbook,
				Isvisible = binder.Invisible
			};
			Log(R.ActivityOpeningWorkbook, server.Workbook);
			try
			{
				excelBase = new ExcelClient(server);
				excelBase.OpenWorkBook();
			}
			catch (Exception ex)
			{
				Muffle(delegate
				{
					throw new ActivityException(ExcelError.OpenWorkbookFailed, ex.Message);
				});
			}
			base.Progress = 60;
			Log(R.ActivityActivatmacro, macroName);
			ExcelMacroConstructs macroConstructs = new ExcelMacroConstructs
			{
				MacroName = macroName,
				CellRef = cellRef,
				SpecificWorksheet = worksheetSpecific,
				Worksheet = worksheetName,
				Destination = saveFile
			};
			try
			{
				excelBase.RunExcelMacro(macroConstructs);
			}
			catch
			{
				excelBase.CloseWorkBook(new ExcelClosingConstructs());
				throw;
			}
			ExcelClosingConstructs excelClosing = new ExcelClosingConstructs
			{
				ExcelEndSessionSave = ExcelEndSessionSave.SaveChanges
			};
			excelBase.CloseWorkBook(excelClosing);
			base.Progress = 90;
		}
	}
}
