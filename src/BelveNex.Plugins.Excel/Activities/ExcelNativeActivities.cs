/*
 * Step types of the ExcelNative family, each an empty class that binds the Activity base to one
 * binder type. The worksheet steps' binders all derive from ExcelNativeSessionBinder. Besides
 * their own settings, they therefore carry the choice between the session's workbook and one of
 * their own, and a TemplatePassword.
 */
namespace BelveNex.Plugins.Excel.Activities.ExcelNative
{
    using BelveNex.Plugins.Excel.Binders.ExcelNative;

    /// <summary>
    /// Its binder adds TemplatePassword to the Excel family's ConnectWorkbookBinder.
    /// </summary>
    public class ConnectWorkbookNativeActivity : Activity<ConnectWorkbookNativeBinder>
    {
    }

    /// <summary>
    /// Its binder adds nothing to CloseWorkbookBinder.
    /// </summary>
    public class CloseWorkbookNativeActivity : Activity<CloseWorkbookNativeBinder>
    {
    }

    public class SetCellNativeActivity : Activity<SetCellNativeBinder>
    {
    }

    public class GetCellNativeActivity : Activity<GetCellNativeBinder>
    {
    }

    public class ActivateCellNativeActivity : Activity<ActivateCellNativeBinder>
    {
    }

    public class GetActiveCellNativeActivity : Activity<GetActiveCellNativeBinder>
    {
    }

    public class GetCellReferenceNativeActivity : Activity<GetCellReferenceNativeBinder>
    {
    }

    public class InsertCellActivity : Activity<InsertCellBinder>
    {
    }

    public class DeleteCellActivity : Activity<DeleteCellBinder>
    {
    }

    public class SearchCellValueActivity : Activity<SearchCellValueBinder>
    {
    }

    public class AddHyperlinkActivity : Activity<AddHyperlinkBinder>
    {
    }

    public class InsertRowColumnActivity : Activity<InsertRowColumnBinder>
    {
    }

    public class DeleteRowColumnActivity : Activity<DeleteRowColumnBinder>
    {
    }

    public class AutoFitRowColumnActivity : Activity<AutoFitRowColumnBinder>
    {
    }

    public class EncryptActivity : Activity<EncryptBinder>
    {
    }

    public class DecryptActivity : Activity<DecryptBinder>
    {
    }

    /// <summary>
    /// The binders from here on are in WorksheetNativeBinders. Add, rename, remove and hide/unhide
    /// each name one worksheet through WorkbookSheet.
    /// </summary>
    public class AddWorksheetNativeActivity : Activity<AddWorksheetNativeBinder>
    {
    }

    public class ActivateWorksheetNativeActivity : Activity<ActivateWorksheetNativeBinder>
    {
    }

    public class GetActiveWorksheetNativeActivity : Activity<GetActiveWorksheetNativeBinder>
    {
    }

    public class ListWorksheetNativeActivity : Activity<ListWorksheetNativeBinder>
    {
    }

    /// <summary>
    /// Copy and Move share a source and a destination worksheet name. Copy also picks the same
    /// workbook or another one.
    /// </summary>
    public class CopyWorksheetNativeActivity : Activity<CopyWorksheetNativeBinder>
    {
    }

    public class MoveWorksheetNativeActivity : Activity<MoveWorksheetNativeBinder>
    {
    }

    public class RenameWorksheetNativeActivity : Activity<RenameWorksheetNativeBinder>
    {
    }

    public class RemoveWorksheetNativeActivity : Activity<RemoveWorksheetNativeBinder>
    {
    }

    public class HideUnhideWorksheetNativeActivity : Activity<HideUnhideWorksheetNativeBinder>
    {
    }
}
