using System.Collections.Generic;
using WpfApp.Services;

namespace Program.Tests
{
    /// <summary>
    /// Test helper in place of the WPF dialogs and the shell: records what is shown and opened, and
    /// answers every file dialog with PathToGive (null: cancelled).
    /// </summary>
    internal class RecordingShell : IDialogService, INavigationService
    {
        public readonly List<string> Shown = new List<string>();
        public string? PathToGive;
        public string? OpenedUrl;

        public void ShowMessage(string message, string caption) => Shown.Add(message);
        public void ShowError(string message, string caption) => Shown.Add(message);
        public void ShowWarning(string message, string caption) => Shown.Add(message);
        public string? ShowSaveFileDialog(string fileName, string filter, string defaultExt) => PathToGive;
        public string? ShowOpenFileDialog(string filter, string defaultExt) => PathToGive;
        public void OpenUrl(string url) => OpenedUrl = url;
    }
}
