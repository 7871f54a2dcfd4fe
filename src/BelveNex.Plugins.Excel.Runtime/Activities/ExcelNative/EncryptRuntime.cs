/*
 * Password-protects a workbook by calling Encryption on an ExcelNativeClient with the binder's
 * encryption type, password, key length and OldOffice flag. The client is taken from a binder
 * workbook object or from the named session, and only the former is closed after PumpMessages.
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

	[Runtime.ActivityRuntime(Executes = typeof(Activities.ExcelNative.EncryptActivity))]
	public class EncryptRuntime : ExcelNativeRuntime
	{
		protected override void ExecuteStep(Runtime.ExecuteArgs args)
		{
			var sessionName = args.SessionName;
			var binderContent = (Binders.ExcelNative.EncryptBinder)args.Binder;
			ExcelClient.ExcelNativeClient excelClient = null;
			if (binderContent.ResourceTypeConnection == Actions.ResourceTypeConnection.ExcelObject)
				excelClient = GetExcelBaseClient(binderContent);
			else
				excelClient = GetSession(sessionName) as ExcelClient.ExcelNativeClient;

			Progress = 60;
			Log(Resources.Plugins.Excel.R.ActivityEncrypt);
			// The key length stays 128 unless OldOffice is set; for example an RKeyLength of 40
			// reaches Encryption only when OldOffice is true, and otherwise 128 is passed.
			var keyLength = 128;
			if (binderContent.OldOffice)
			{
				keyLength = binderContent.RKeyLength;
			}
			excelClient.Encryption(binderContent.EncryptionType, keyLength, binderContent.EncryptionPassword, binderContent.OldOffice);
			PumpMessages();
			if (binderContent.ResourceTypeConnection == Actions.ResourceTypeConnection.ExcelObject)
				CloseExcelClientBase(excelClient, binderContent);

			Progress = 90;
		}
	}
}
