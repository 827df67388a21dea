// Stand-in for WPF's System.Windows.Application: there is no WPF application here, so Current is null.
namespace System.Windows
{
    public class Application
    {
        public static Application Current
        {
            get { return null; }
        }
    }
}
