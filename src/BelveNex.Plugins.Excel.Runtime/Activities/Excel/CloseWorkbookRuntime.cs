/*
 * Closes the workbook held by a named Excel session, then drops that session. The binder's save
 * mode is copied into an ExcelClosingConstructs. Only in SaveChanges mode are the target path and
 * overwrite flag also copied, and an existing target with overwrite off is reported as FileExists
 * through Muffle. The session is removed only after CloseWorkBook returns, so a close that throws
 * leaves the session registered.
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

	[BelveNex.Plugins.Runtime.ActivityRuntime(Executes = typeof(BelveNex.Plugins.Excel.Activities.Excel.CloseWorkbookActivity))]
	public class CloseWorkbookRuntime : BelveNex.Plugins.Excel.Runtime.ExcelRuntime
	{
		protected override void ExecuteStep(ExecuteArgs args)
		{
			var binder = (CloseWorkbookBinder)args.Binder;
			ExcelAction.CheckForExcelInstallation();
			var excelClosing = new ExcelClosingConstructs();
			var sessionName = args.SessionName;
			var excelBase = GetSession(sessionName) as ExcelBase;
			string workbook = excelBase.Server.Workbook;
			excelClosing.Workbook = workbook;
			excelClosing.ExcelEndSessionSave = binder.ExcelEndSessionSave;
			if (binder.ExcelEndSessionSave == ExcelEndSessionSave.SaveChanges)
			{
				bool overwrite = binder.WorkbookExistOverwrite;
				excelClosing.SaveFile = binder.SaveFile;
				excelClosing.Overwrite = binder.WorkbookExistOverwrite;
				if (File.Exists(binder.SaveFile) && !overwrite)
				{
					Muffle(delegate
					{
						throw new ActivityException(ExcelError.FileExists, R.FileExist);
					});
				}
			}
			base.Progress = 30;
			Log(R.ActivityClosingWorkbook, workbook);
			try
			{
				excelBase.CloseWorkBook(excelClosing);
				base.Progress = 60;
				RemoveSession(sessionName);
			}
			catch (Exception ex)
			{
				// A close failure whose message is exactly this text is reported as
				// FileModifiedByUser; any other exception is rethrown unchanged.
				if (ex.Message.Equals("Exception from HRESULT: 0x800AC472"))
				{
					throw new ActivityException(ExcelError.FileModifiedByUser, R.FileismodifiedbyUser);
				}
				throw;
			}
			base.Progress = 90;
		}
	}
}
