/*
 * Window from XAML; App sets its DataContext to the product tabs.
 */
using System.Windows;

namespace WpfApp
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
