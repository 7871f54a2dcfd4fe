/*
 * Exposes an Excel plugin runtime to COM under a fixed GUID, tied to ExcelPlugin and inheriting
 * its behaviour from AmRuntime.
 */
namespace BelveNex.Plugins.Excel.Runtime
{
	using BelveNex.Plugins.Runtime;

	[System.Runtime.InteropServices.Guid("B76FF457-A955-4598-8B15-AA69813F7E2B")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[BelveNex.Plugins.Plugin(DefinedBy = typeof(BelveNex.Plugins.Excel.ExcelPlugin))]
	public class ExcelPluginRuntime : AmRuntime
	{
		/// <summary>
		/// COM activation needs a public parameterless constructor.
		/// </summary>
		public ExcelPluginRuntime()
		{
		}
	}
}
