/*
 * Opens an existing workbook or creates a new one through ExcelClient, then registers the client
 * under the run's session name so later activities can reach it. ExecuteStep checks for an Excel
 * installation and hands off to Execute, which switches on the binder's connection type. Each
 * branch checks the path and builds ExcelConstructs. It then opens or creates the workbook and
 * adds the session, moving progress through 30, 60 and 90.
 */
namespace BelveNex.Plugins.Excel.Runtime.Activities.Excel
{
	using BelveNex.Plugins;
	using BelveNex.Plugins.Excel.Actions;
	using BelveNex.Plugins.Excel.ExcelClient;
	using BelveNex.Plugins.Runtime;
	using BelveNex.Resources.Plugins.Excel;
	using System;
	using System.IO;
	using System.Windows;

	[BelveNex.Plugins.Runtime.ActivityRuntime(Executes = typeof(BelveNex.Plugins.Excel.Activities.Excel.ConnectWorkbookActivity))]
	public class ConnectWorkbookRuntime : BelveNex.Plugins.Runtime.ActivityRuntime
	{
		protected override void ExecuteStep(BelveNex.Plugins.Runtime.ExecuteArgs args)
		{
			var binder = (BelveNex.Plugins.Excel.Binders.Excel.ConnectWorkbookBinder)args.Binder;
			BelveNex.Plugins.Excel.Actions.ExcelAction.CheckForExcelInstallation();
			var sessionName = args.SessionName;
			Execute(binder, sessionName);
		}
		private void Execute(BelveNex.Plugins.Excel.Binders.Excel.ConnectWorkbookBinder binder, string sessionName)
		{
			ExcelBase excelBase = null;
			// Only OpenExisting and CreateNew are handled; any other value adds no session and
			// leaves progress unchanged.
			switch (binder.ConnectionType)
			{
				case Connection.OpenExisting:
					if (!File.Exists(binder.RWorkbook))
					{
						Muffle(delegate
						{
							throw new ActivityException(ExcelError.FileNotFound, R.FileNotFind);
						});
					}
					var server = new ExcelConstructs
					{
						Workbook = binder.RWorkbook,
						Isvisible = binder.Invisible,
						OpenPassword = binder.OpenPassword,
						ModifyPassword = binder.ModifyPassword
					};
					base.Log(R.ActivityOpeningWorkbook, server.Workbook);
					base.Progress = 30;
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
					AddSession(sessionName, excelBase, false);
					base.Progress = 90;
					break;
				case Connection.CreateNew:
					{
						bool workbookExist = binder.WorkbookExist;
						ExcelConstructs serverConstructCreate = new ExcelConstructs
						{
							Workbook = binder.RWorkbook,
							WorkookTemplet = binder.WorkbookTemplate,
							Isvisible = binder.Invisible,
							Overwrite = binder.WorkbookExist
						};
						base.Log(R.ActivityXreatingWorkbook, serverConstructCreate.Workbook);
						base.Progress = 30;
						// The extension is added after the log line, so the logged name can lack
						// it; for example "C:\Data\report" becomes "C:\Data\report.xlsx", and that
						// longer path is what the existence check and the client use.
						string extension = Path.GetExtension(serverConstructCreate.Workbook);
						if (string.IsNullOrEmpty(extension))
						{
							serverConstructCreate.Workbook += ".xlsx";
						}
						// An existing file is accepted only when WorkbookExist is true; otherwise
						// FileExists is reported through Muffle with the full path, extension
						// included.
						if (File.Exists(serverConstructCreate.Workbook) && !workbookExist)
						{
							Muffle(delegate
							{
								throw new ActivityException(ExcelError.FileExists, R.FileExist_f, serverConstructCreate.Workbook);
							});
						}
						try
						{
							excelBase = new ExcelClient(serverConstructCreate);
							excelBase.CreateWorkBook();
						}
						catch (Exception ex)
						{
							Muffle(delegate
							{
								throw new ActivityException(ExcelError.CreateWorkbookFailed, ex.Message);
							});
						}
						base.Progress = 60;
						AddSession(sessionName, excelBase, false);
						base.Progress = 90;
						break;
					}
			}
		}
		/// <summary>
		/// Runs on the WPF dispatcher and returns true only when the current main window's Name is
		/// "AMTB"; any exception, such as no current application or main window, yields false.
		/// </summary>
		private bool IsDispatcher()
		{
			var UseDispatcher = false;
			try
			{
				Application.Current.Dispatcher.Invoke(() => { UseDispatcher = Application.Current.MainWindow.Name.Equals("AMTB"); });
			}
			catch
			{
				UseDispatcher = false;
			}
			return UseDispatcher;
		}
	}
}
