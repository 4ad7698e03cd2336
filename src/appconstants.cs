/*
 * Holds one static, settable base address string for the application.
 */
namespace altevik
{
    public class appconstants
    {
        public static string baseurl = "HTTP://203.0.113.10:8122/Home/";
    }
}
