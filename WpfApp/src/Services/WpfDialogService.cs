/*
 * Shows modal message boxes and file dialogs; each call blocks until the user closes the window.
 */
using System.Windows;
using Microsoft.Win32;

namespace WpfApp.Services
{
    public class WpfDialogService : IDialogService
    {
        public void ShowMessage(string message, string caption)
        {
            // The three message methods differ only in icon (none, error, warning); each offers
            // just an OK button.
            MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.None);
        }

        public void ShowError(string message, string caption)
        {
            MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public void ShowWarning(string message, string caption)
        {
            MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// The user may change the suggested name, and DefaultExt is added when the chosen name has
        /// no extension.
        /// </summary>
        public string? ShowSaveFileDialog(string fileName, string filter, string defaultExt)
        {
            var saveDialog = new SaveFileDialog
            {
                FileName = fileName,
                Filter = filter,
                DefaultExt = defaultExt
            };
            
            // ShowDialog returns a nullable bool and only true counts, so Cancel or closing the
            // window yields null rather than a path.
            if (saveDialog.ShowDialog() == true)
            {
                return saveDialog.FileName;
            }
            return null;
        }

        public string? ShowOpenFileDialog(string filter, string defaultExt)
        {
            var openDialog = new OpenFileDialog
            {
                Filter = filter,
                DefaultExt = defaultExt
            };
            
            if (openDialog.ShowDialog() == true)
            {
                return openDialog.FileName;
            }
            return null;
        }
    }
}
