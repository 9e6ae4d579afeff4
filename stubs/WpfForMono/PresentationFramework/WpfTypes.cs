// Stand-in for WPF's PresentationFramework (a host Mono doesn't have), copied beside the tests only and never
// referenced by the program: no application runs in a test, so there is no current one.
namespace System.Windows
{
    public class Application
    {
        public static Application Current { get { return null; } }
    }
}
