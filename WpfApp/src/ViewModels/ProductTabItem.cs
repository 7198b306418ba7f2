/*
 * Holds one product tab's header text, its loaded content and the logic object behind it.
 */
using System.Windows;
using System.Windows.Media; //ImageBrush
using System.Windows.Media.Imaging; //BitmapImage
using CppBridge;
using WpfApp.Logic;
using WpfApp;
using WpfApp.Mvvm;
using WpfApp.Services;


namespace WpfApp.ViewModels
{
    public class ProductTabItem : ViewModelBase
    {
        private string _header = "";
        public string Header
        {
            get => _header;
            // Header and Content call OnPropertyChanged on every set, even when the value is
            // unchanged; LogicViewModel is a plain auto-property and calls nothing when set.
            set { _header = value; OnPropertyChanged(nameof(Header)); }
        }

        private object? _content; // XAML <UserControl>
        public object? Content
        {
            get => _content;
            set { _content = value; OnPropertyChanged(nameof(Content)); }
        }
        public GenericProductLogic? LogicViewModel { get; set; }
    }

}
