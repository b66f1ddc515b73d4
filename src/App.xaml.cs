using System.Windows;

namespace miniDownloader
{
    public partial class App : Application
    {
    }
}
