/*
 * Shared base for the native Excel activity runtimes. It builds ExcelConstructs from binder
 * values, opens or creates a workbook for steps that own their own connection, and closes that
 * workbook using the binder's end-of-session save option. Derived runtimes call GetExcelBaseClient
 * before their operation and CloseExcelClientBase after it, and only for a Base connection. For
 * other connections they take the client from a named session instead.
 */
using BelveNex.Plugins.Excel.Actions;
using BelveNex.Plugins.Excel.Binders.ExcelNative;
using BelveNex.Plugins.Excel.ExcelClient;
using BelveNex.Plugins.Runtime;
using BelveNex.Resources.Plugins.Excel;
using System;
using System.IO;

namespace BelveNex.Plugins.Excel.Runtime.Activities.ExcelNative
{
	public abstract class ExcelNativeRuntime : ActivityRuntime
	{
		/// <summary>
		/// Reads only the workbook path; the binder must be a ConnectWorkbookNativeBinder or the
		/// cast throws InvalidCastException.
		/// </summary>
		protected ExcelConstructs GetExcelServer(ExecuteArgs args)
		{
			ExcelConstructs excelConstructs = new ExcelConstructs();
			ConnectWorkbookNativeBinder connectWorkbookNativeBinder = (ConnectWorkbookNativeBinder)args.Binder;
			excelConstructs.Workbook = connectWorkbookNativeBinder.RWorkbook;
			return excelConstructs;
		}

		protected ExcelConstructs GetExcelServerCustom(string workbook, bool visible)
		{
			ExcelConstructs excelConstructs = new ExcelConstructs();
			excelConstructs.Workbook = workbook;
			return excelConstructs;
		}

		/// <summary>
		/// The binder's WorkbookExist flag becomes Overwrite, so an existing file may be replaced
		/// only when that flag is set.
		/// </summary>
		protected ExcelConstructs GetExcelServerCreate(ExecuteArgs args)
		{
			ExcelConstructs excelConstructs = new ExcelConstructs();
			ConnectWorkbookNativeBinder connectWorkbookNativeBinder = (ConnectWorkbookNativeBinder)args.Binder;
			excelConstructs.Workbook = connectWorkbookNativeBinder.RWorkbook;
			excelConstructs.WorkookTemplet = connectWorkbookNativeBinder.WorkbookTemplate;
			excelConstructs.Overwrite = connectWorkbookNativeBinder.WorkbookExist;
			return excelConstructs;
		}

		protected ExcelConstructs GetExcelServerCustomCreate(string workbook, bool visible, bool overwrite, string workbookTemplate)
		{
			ExcelConstructs excelConstructs = new ExcelConstructs();
			excelConstructs.Workbook = workbook;
			excelConstructs.WorkookTemplet = workbookTemplate;
			excelConstructs.Overwrite = overwrite;
			return excelConstructs;
		}

		/// <summary>
		/// Returns null when the connection is not Base, or when the ConnectionType is neither Open
		/// nor Create, since result keeps its initial value.
		/// </summary>
		protected ExcelNativeClient GetExcelBaseClient(ExcelNativeSessionBinder binder)
		{
			ExcelNativeClient result = null;
			if (binder.ResourceTypeConnection == ResourceTypeConnection.Base)
			{
				switch (binder.ConnectionType)
				{
				case Connection.Open:
				{
					// The missing-file error is raised through Muffle before any client is built,
					// so a bad path is reported as UnableToOpenFile rather than as a failure
					// inside the client.
					if (!File.Exists(binder.RWorkbook))
					{
						Muffle(delegate
						{
							throw new ActivityException(ExcelError.UnableToOpenFile, R.FileNotFind);
						});
					}
					ExcelConstructs excelConstructs = new ExcelConstructs();
					excelConstructs.Workbook = binder.RWorkbook;
					excelConstructs.OpenPassword = binder.OpenPassword;
					Log(R.ActivityOpeningWorkbook, excelConstructs.Workbook);
					try
					{
						result = new ExcelNativeClient(excelConstructs);
						result.OpenWorkBook();
					}
					catch (Exception ex)
					{
						Muffle(delegate
						{
							throw new ActivityException(ExcelError.Uknown, ex.Message);
						});
					}
					break;
				}
				case Connection.Create:
				{
					// WorkbookExist plays two roles here: it is copied to Overwrite and it decides
					// whether an existing file is an error.
					bool workbookExist = binder.WorkbookExist;
					ExcelConstructs excelConstructs = new ExcelConstructs();
					excelConstructs.Workbook = binder.RWorkbook;
					excelConstructs.WorkookTemplet = binder.WorkbookTemplate;
					excelConstructs.TemplatePassword = binder.TemplatePassword;
					excelConstructs.Overwrite = binder.WorkbookExist;
					excelConstructs.ConnectionType = binder.ConnectionType;
					Log(R.ActivityXreatingWorkbook, excelConstructs.Workbook);
					// Example: with WorkbookExist false and the target file already on disk,
					// UnableToCreateExistingFile is raised; with WorkbookExist true the same file
					// is passed on with Overwrite set.
					if (!workbookExist && File.Exists(binder.RWorkbook))
					{
						Muffle(delegate
						{
							throw new ActivityException(ExcelError.UnableToCreateExistingFile, R.FileExist);
						});
					}
					try
					{
						result = new ExcelNativeClient(excelConstructs);
						result.CreateWorkBook();
					}
					catch (Exception ex)
					{
						Muffle(delegate
						{
							throw new ActivityException(ExcelError.UnableToCreateFile, ex.Message);
						});
					}
					break;
				}
				}
			}
			return result;
		}

		/// <summary>
		/// Takes the workbook path from the client's own construct rather than the binder, so it
		/// closes exactly the file the client opened or created.
		/// </summary>
		protected void CloseExcelClientBase(ExcelNativeClient excelNativeClient, ExcelNativeSessionBinder binder)
		{
			string workbook = excelNativeClient.Construct.Workbook;
			Log(R.ActivityClosingWorkbook, workbook);
			ExcelClosingConstructs excelClosingConstructs = new ExcelClosingConstructs();
			excelClosingConstructs.Workbook = workbook;
			excelClosingConstructs.ExcelEndSessionSave = binder.ExcelEndSessionSave;
			// SaveFile and overwrite settings are copied only for SaveAs; for any other save
			// option they stay at their defaults.
			if (binder.ExcelEndSessionSave == ExcelEndSessionSave.SaveAs)
			{
				bool workbookExistOverwrite = binder.WorkbookExistOverwrite;
				excelClosingConstructs.SaveFile = binder.SaveFile;
				excelClosingConstructs.Overwrite = binder.WorkbookExistOverwrite;
				// The existing-target check runs before CloseWorkBook, so a refused SaveAs is
				// raised while the workbook is still open.
				if (File.Exists(binder.SaveFile) && !workbookExistOverwrite)
				{
					Muffle(delegate
					{
						throw new ActivityException(ExcelError.UnableToCreateExistingFile, R.FileExist);
					});
				}
			}
			excelNativeClient.CloseWorkBook(excelClosingConstructs);
		}
	}
}
