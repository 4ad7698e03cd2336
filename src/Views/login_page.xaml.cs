/*
 * Logs a trainee or trainer in by posting the typed email, the password and the account type given
 * to the constructor as JSON to the backend's Login action. An answer with an error shows it in an
 * alert; any other answer opens the OTP page with the returned otp, the typed email and the type.
 * The same type goes to the forgot-password page.
 */
using Newtonsoft.Json;
using altevik.Models;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace altevik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class login_page : ContentPage
    {
        public string type;

        public login_page(string type1)
        {
            InitializeComponent();
            type = type1;
            Loading.IsVisible = false;
        }

        private async void login_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(UserNameEntry.Text) || string.IsNullOrEmpty(PasswordEntry.Text))
            {
                await DisplayAlert("Alert", "Please enter all the fields", "Close");
                return;
            }
            try
            {
                Loading.IsVisible = true;
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.BaseAddress = new Uri(appconstants.baseurl);

                var content = new StringContent(JsonConvert.SerializeObject(new login_model { email = UserNameEntry.Text, password = PasswordEntry.Text, type = type }), Encoding.UTF8, "application/json");
                HttpResponseMessage response = await client.PostAsync("Login", content);
                // A non-success status such as 404 throws here, and the catch hides the spinner
                // and shows the exception's message.
                response.EnsureSuccessStatusCode();
                string result = await response.Content.ReadAsStringAsync();
                Loading.IsVisible = false;
                // An empty body shows no alert and opens no page; the spinner is already hidden.
                if (result != "")
                {
                    login_model log = JsonConvert.DeserializeObject<login_model>(result);
                    if (!string.IsNullOrEmpty(log.error))
                    {
                        await DisplayAlert("Alert", log.error, "Close");
                    }
                    else
                    {
                        await Navigation.PushModalAsync(new otp_page(log.otp, UserNameEntry.Text, type));
                    }
                }
            }
            catch (Exception ex)
            {
                Loading.IsVisible = false;
                await DisplayAlert("Alert", ex.Message, "Close");
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new forgot_password(type));
        }
    }
}
