/*
 * Signs a trainer up. The signup handler checks the three entries, posts the email and password
 * with type "Trainer" as JSON to CreateAccount under appconstants.baseurl, and reads back an
 * error_model whose text decides the outcome. On "Registered Successfully" it opens
 * save_profile_newuser modally; any other text or any exception is shown in an alert. Loading is
 * shown during the request and hidden when a non-empty reply or an exception arrives. The tap
 * handler pops this modal page.
 */
using Newtonsoft.Json;
using altevik.Models;
using System;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http.Headers;

namespace altevik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class trainer_acc_create_page : ContentPage
    {
        public trainer_acc_create_page()
        {
            InitializeComponent();
            // Hidden until a signup request starts.
            Loading.IsVisible = false;

        }

        private async void signup23_Clicked(object sender, EventArgs e)
        {
            try

            {

                //Empty Handling validation
                if (string.IsNullOrEmpty(UserNameEntry.Text) || string.IsNullOrEmpty(PasswordEntry.Text) || string.IsNullOrEmpty(confirmPasswordEntry.Text))
                {
                    await DisplayAlert("Alert", "Please enter all the fields", "Close");
                    return;
                }
                //Confirm Password validation
                else if (PasswordEntry.Text != confirmPasswordEntry.Text)
                {
                    await DisplayAlert("Alert", "Passwords are not same ", "Close");
                    return;
                }
                else if (PasswordEntry.Text.Length < 8)
                {
                    // A password of 7 characters is rejected here; 8 or more passes on to the
                    // request.
                    await DisplayAlert("Alert", "Passwords must be 8 characters ", "Close");
                    return;
                }
                Loading.IsVisible = true;
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                client.BaseAddress = new Uri(appconstants.baseurl);

                // The user name entry is sent as the email field.
                StringContent content = new StringContent(JsonConvert.SerializeObject(new create_account_model
                {
                    type = "Trainer",
                    email = UserNameEntry.Text,
                    password = PasswordEntry.Text,
                }), Encoding.UTF8, "application/json");

                HttpResponseMessage response = await client.PostAsync("CreateAccount", content);

                // A non-success status throws here, so the catch block shows the exception message
                // in an alert.
                response.EnsureSuccessStatusCode();
                var result = await response.Content.ReadAsStringAsync();
                // An empty body gives the user no alert.
                if (result != "")
                {
                    Loading.IsVisible = false;
                    var data = JsonConvert.DeserializeObject<error_model>(result);
                    // Success is recognised only by this exact, case-sensitive text in the error
                    // field.
                    if (data.error == "Registered Successfully")
                    {
                        await DisplayAlert("Success", data.error, "Cancel");
                        // The entered email and the role are handed on for profile setup.
                        await Navigation.PushModalAsync(new save_profile_newuser(UserNameEntry.Text,"Trainer"));
                    }
                    else
                    {
                        await DisplayAlert("Alert", data.error, "Cancel");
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
            // Returns to the page that pushed this one modally.
            await Navigation.PopModalAsync();
        }
    }
}
