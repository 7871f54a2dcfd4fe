/*
 * Removes password protection from a workbook by calling Decryption on an ExcelNativeClient with
 * the binder's OpenPassword. The client comes from a binder workbook object, which is closed after
 * PumpMessages, or from the named session, which is not closed here.
 */
using System;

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

	[Runtime.ActivityRuntime(Executes = typeof(Activities.ExcelNative.DecryptActivity))]
	public class DecryptRuntime : ExcelNativeRuntime
	{
		protected override void ExecuteStep(Runtime.ExecuteArgs args)
		{
			var sessionName = args.SessionName;
			var binderContent = (Binders.ExcelNative.DecryptBinder)args.Binder;
			ExcelClient.ExcelNativeClient excelClient = null;
			// With any connection type other than ExcelObject, the session must hold an
			// ExcelNativeClient, because the as cast yields null otherwise and the Decryption call
			// then fails.
			if (binderContent.ResourceTypeConnection == Actions.ResourceTypeConnection.ExcelObject)
				excelClient = GetExcelBaseClient(binderContent);
			else
				excelClient = GetSession(sessionName) as ExcelClient.ExcelNativeClient;

			Progress = 60;
			Log(Resources.Plugins.Excel.R.ActivityDecrypt);
			excelClient.Decryption(binderContent.OpenPassword);
			PumpMessages();
			if (binderContent.ResourceTypeConnection == Actions.ResourceTypeConnection.ExcelObject)
				CloseExcelClientBase(excelClient, binderContent);

			Progress = 90;
		}
	}
}
