// Stand-in for WPF's System.Windows.Application (PresentationFramework is not part of Mono).
// A program here never runs a WPF application, so Current stays null, as it is in any process
// without one.
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }

        public Dispatcher Dispatcher { get; } = Dispatcher.CurrentDispatcher;
    }
}
