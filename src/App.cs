/*
 * Starts the app on main_screen_altevik and keeps one tokendatabasecontroller, made on the first
 * read of Tokendatabasecontroller and returned to every later caller.
 */
using altevik.Views;
using Xamarin.Forms;

namespace altevik
{
    public class App : Application
    {
        static tokendatabasecontroller tokendatabase;

        public static tokendatabasecontroller Tokendatabasecontroller
        {
            get
            {
                if (tokendatabase == null)
                {
                    tokendatabase = new tokendatabasecontroller();
                }
                return tokendatabase;
            }
        }

        public App()
        {
            MainPage = new main_screen_altevik();
        }
    }
}
