using WpfApp.Mvvm;

namespace WpfApp.Logic
{
    public class GenericProductLogic : ViewModelBase
    {
    }
}
