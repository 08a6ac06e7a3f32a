using System.Windows;

namespace DalviTra
{
    public partial class App : Application
    {
    }
}
