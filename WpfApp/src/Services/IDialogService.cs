/*
 * Message, error and warning boxes with captions, plus file pickers whose null result callers
 * treat as cancelled.
 */
namespace WpfApp.Services
{
    public interface IDialogService
    {
        void ShowMessage(string message, string caption);
        void ShowError(string message, string caption);
        void ShowWarning(string message, string caption);
        string? ShowSaveFileDialog(string fileName, string filter, string defaultExt);
        string? ShowOpenFileDialog(string filter, string defaultExt);
    }
}
