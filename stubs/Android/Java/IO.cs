// Stand-in for Java.IO in Xamarin.Android: the exception that I/O on the Java side throws.
namespace Java.IO
{
    public class IOException : System.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }
}
