/*
 * Opens an existing workbook or creates a new one and registers the resulting ExcelNativeClient
 * under the activity's session name, so that later Excel native activities can fetch it with
 * GetSession. Unlike the other runtimes it derives from Runtime.ActivityRuntime directly and does
 * not close the client. Both branches fill an ExcelConstructs settings object from the binder,
 * build the client from it, and set progress to 30, 60 and 90 around the open or create call.
 * Errors are wrapped in ActivityException with an ExcelError code and handed to Muffle.
 */
using System;
using System.IO;

namespace BelveNex.Plugins.Excel.Runtime.Activities.ExcelNative
{
	using Plugins = BelveNex.Plugins;
	using Runtime = BelveNex.Plugins.Runtime;
	using Activities = BelveNex.Plugins.Excel.Activities;
	using Binders = BelveNex.Plugins.Excel.Binders;
	using Actions = BelveNex.Plugins.Excel.Actions;
	using ExcelClient = BelveNex.Plugins.Excel.ExcelClient;
	using OpenXmlExcel = BelveNex.Plugins.OpenXmlExcel;
	using Helpers = BelveNex.Plugins.Helpers;
	using Types = BelveNex.Plugins.Types;

	[Runtime.ActivityRuntime(Executes = typeof(Activities.ExcelNative.ConnectWorkbookNativeActivity))]
	public class ConnectWorkbookNativeRuntime : Runtime.ActivityRuntime
	{
		protected override void ExecuteStep(Runtime.ExecuteArgs args)
		{
			var binderContent = (Binders.ExcelNative.ConnectWorkbookNativeBinder)args.Binder;

			var workbookFullPath = binderContent.RWorkbook;
			var sessionName = args.SessionName;
			ExcelClient.ExcelNativeClient excelClient = null;
			// A ConnectionType other than Open or Create matches no case, so nothing is opened and
			// no session is added.
			switch (binderContent.ConnectionType)
			{
				case Actions.Connection.Open:
					// The path is checked before the client is built, and a missing file is
					// reported with the ExceptionFileNotFound code.
					if (!File.Exists(workbookFullPath))
						Muffle(() => { throw new Plugins.ActivityException(Actions.ExcelError.ExceptionFileNotFound, Resources.Plugins.Excel.R.FileNotFind); });

					var serverConstructOpen = new Actions.ExcelConstructs();
					serverConstructOpen.Workbook = binderContent.RWorkbook;
					serverConstructOpen.OpenPassword = binderContent.OpenPassword;

					Log(Resources.Plugins.Excel.R.ActivityOpeningWorkbook, serverConstructOpen.Workbook);
					Progress = 30;
					try
					{
						excelClient = new ExcelClient.ExcelNativeClient(serverConstructOpen);
						excelClient.OpenWorkBook();
					}
					catch (Exception ex)
					{
						Muffle(() => { throw new Plugins.ActivityException(Actions.ExcelError.ExceptionConnectWorkbook, ex.Message); });
					}

					Progress = 60;
					AddSession(sessionName, excelClient, false);
					Progress = 90;
					break;
				case Actions.Connection.Create:
					// WorkbookExist is used twice: as the Overwrite setting and as the permission
					// to go on when the target file already exists.
					var workbookExists = binderContent.WorkbookExist;
					var serverConstructCreate = new Actions.ExcelConstructs();
					serverConstructCreate.ConnectionType = binderContent.ConnectionType;
					serverConstructCreate.Workbook = binderContent.RWorkbook;
					serverConstructCreate.WorkookTemplet = binderContent.WorkbookTemplate;
					serverConstructCreate.TemplatePassword = binderContent.TemplatePassword;
					serverConstructCreate.Overwrite = binderContent.WorkbookExist;

					Log(Resources.Plugins.Excel.R.ActivityXreatingWorkbook, serverConstructCreate.Workbook);
					Progress = 30;
					// A name without an extension gets .xlsx appended, e.g. C:\Reports\sales
					// becomes C:\Reports\sales.xlsx, while book.xls is left unchanged; the
					// existence check below uses the adjusted name.
					var extension = Path.GetExtension(serverConstructCreate.Workbook);
					if (string.IsNullOrEmpty(extension))
					{
						serverConstructCreate.Workbook = $"{serverConstructCreate.Workbook}.xlsx";
					}

					if (File.Exists(serverConstructCreate.Workbook))
					{
						// An existing file is reported with the Fileexists code only when
						// WorkbookExist is false.
						if (!workbookExists)
							Muffle(() => { throw new Plugins.ActivityException(Actions.ExcelError.Fileexists, Resources.Plugins.Excel.R.FileExist_f, serverConstructCreate.Workbook); });
					}
					try
					{
						excelClient = new ExcelClient.ExcelNativeClient(serverConstructCreate);
						excelClient.CreateWorkBook();
					}
					catch (Exception ex)
					{
						Muffle(() => { throw new Plugins.ActivityException(Actions.ExcelError.ExceptionCreateWorkbook, ex.Message); });
					}

					Progress = 60;
					AddSession(sessionName, excelClient, false);
					Progress = 90;
					break;
			}
		}
	}
}
