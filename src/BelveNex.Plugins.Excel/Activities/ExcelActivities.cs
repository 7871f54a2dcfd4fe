/*
 * Step types of the Excel family, one per binder. Each class is empty and only fixes the binder
 * type of the Activity base, so a step's settings are whatever its binder declares.
 */
namespace BelveNex.Plugins.Excel.Activities.Excel
{
    using BelveNex.Plugins.Excel.Binders.Excel;

    public class ConnectWorkbookActivity : Activity<ConnectWorkbookBinder>
    {
    }

    /// <summary>
    /// The binders of Open and Create add nothing to ConnectWorkbookBinder, so these steps differ
    /// from ConnectWorkbookActivity only in type.
    /// </summary>
    public class OpenWorkbookActivity : Activity<OpenWorkbookBinder>
    {
    }

    public class CreateWorkbookActivity : Activity<CreateWorkbookBinder>
    {
    }

    public class CloseWorkbookActivity : Activity<CloseWorkbookBinder>
    {
    }

    public class RunMacroActivity : Activity<RunMacroBinder>
    {
    }

    /// <summary>
    /// SetCell, GetCell, ActivateCell, GetActiveCell, ActivateWorksheet and GetActiveWorksheet use
    /// binders derived from their ExcelNative twins. Of these, only GetCellBinder adds a setting,
    /// Fomatted.
    /// </summary>
    public class SetCellActivity : Activity<SetCellBinder>
    {
    }

    public class CellsToDatasetActivity : Activity<CellsToDatasetBinder>
    {
    }

    public class DatasetToCellsActivity : Activity<DatasetToCellsBinder>
    {
    }

    public class ActivateCellActivity : Activity<ActivateCellBinder>
    {
    }

    public class GetActiveCellActivity : Activity<GetActiveCellBinder>
    {
    }

    public class GetCellActivity : Activity<GetCellBinder>
    {
    }

    public class ActivateWorksheetActivity : Activity<ActivateWorksheetBinder>
    {
    }

    public class AddWorksheetActivity : Activity<AddWorksheetBinder>
    {
    }

    public class GetActiveWorksheetActivity : Activity<GetActiveWorksheetBinder>
    {
    }
}
