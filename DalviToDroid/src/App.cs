using Xamarin.Forms;

namespace DalviTo
{
    /// <summary>
    /// The Xamarin.Forms application that MainActivity loads.
    /// </summary>
    public class App : Application
    {
    }
}
