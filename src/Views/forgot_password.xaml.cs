/*
 * Sends a password-reset request for the entered email and then returns to the login page. The
 * type given to the constructor goes into the request body and into each login_page this page
 * opens. On click, the connection is checked, the email and type are posted as JSON to
 * ForgotPassword, and the reply's error text is shown; one exact success message leads on to
 * login.
 */
using Newtonsoft.Json;
using Plugin.Connectivity;
using altevik.Models;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace altevik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class forgot_password : ContentPage
    {
        /// <summary>
        /// Carried unchanged into the request model and passed to login_page.
        /// </summary>
        public string type;

        public forgot_password(string type1)
        {
            InitializeComponent();
            type = type1;
            // The loading indicator starts hidden, and nothing here shows it.
            Loading.IsVisible = false;
        }


        private bool checkconnection()
        {
            var current = Connectivity.NetworkAccess;

            if (current == NetworkAccess.Internet)
            {
                return true;
            }
            else
            {
                // Connection to internet is NOT available
                return false;
            }
        }

        private bool checkiosconnection()
        {
            return CrossConnectivity.Current.IsConnected;
        }

      

        private async void forgotpass_Clicked(object sender, EventArgs e)
        {



            try
            {
            // A connection reported by either source is enough to go ahead.
            if (checkconnection() || checkiosconnection() == true)
            {
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // The relative path "ForgotPassword" in the POST below is resolved against this
                // base address.
                client.BaseAddress = new Uri(appconstants.baseurl);


                login_model model = new login_model()
                {
                    email = UserNameEntry.Text,
                    type = type
                  
                };

                String json = JsonConvert.SerializeObject(model);

                var httpContent = new StringContent(json, Encoding.UTF8, "application/json");

                var result = await client.PostAsync("ForgotPassword", httpContent);
                // Throws on a non-2xx status, so server failures reach the catch and show the
                // exception message.
                result.EnsureSuccessStatusCode();
                var responseContent = await result.Content.ReadAsStringAsync();
                // An empty body skips both the alert and the navigation.
                if (responseContent != "")
                {
                    var res = JsonConvert.DeserializeObject<error_model>(responseContent);

                    if (res.error != String.Empty)
                    {
                        await DisplayAlert("", res.error, "close");

                    }

                    // Navigation depends on this exact server text, capitalisation included; any
                    // other message only shows the alert.
                    if (res.error == "New Password Is Sent To your Registered MailId")
                    {
                        await Navigation.PushModalAsync(new login_page(type));
                    }
                }
            }
            else
            {
                await DisplayAlert("Alert", "Please check your internet connection", "Close");
            }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Alert", ex.Message, "Close");
            }
        }

        /// <summary>
        /// Link back to login, opened as a new modal page with the same type.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new login_page(type));
        }
    }
}
