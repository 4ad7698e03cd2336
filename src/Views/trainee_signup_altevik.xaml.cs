/*
 * Trainee sign-up page: a picker shows or hides the company field, and the sign-up handler checks
 * the fields, posts a JSON account request to the CreateAccount endpoint, and treats the reply's
 * error text as the outcome. On the exact success message it opens the profile page modally with
 * the entered email and "Trainee"; any other message is shown as an alert. The Loading indicator
 * is shown only from just before the request until a reply or exception arrives. Tapping back pops
 * the top modal page.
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
    public partial class trainee_signup_altevik : ContentPage
    {
        public trainee_signup_altevik()
        {
            InitializeComponent();
            Loading.IsVisible = false;
        }

        private void type_picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any selection other than "Individual", including no selection at all, shows the
            // company field, which sign-up then requires.
            if(type_picker.SelectedItem as string == "Individual")
            {
                company.IsVisible = false;
            }
            else
            {
                company.IsVisible = true;
            }
        }

        private async void signup_Clicked(object sender, EventArgs e)
        {
            try
            {

                // Whether the company field is visible decides whether its text is required.
                if(company.IsVisible)
                {
                if(string.IsNullOrEmpty(company.Text) || string.IsNullOrEmpty(UserNameEntry.Text)
                    || string.IsNullOrEmpty(PasswordEntry.Text) || string.IsNullOrEmpty(confirmPasswordEntry.Text))
                {
                    await DisplayAlert("Alert","Please enter all the fields","Close");
                    return;
                }
                }
                else
                {
                    if(string.IsNullOrEmpty(UserNameEntry.Text) || string.IsNullOrEmpty(PasswordEntry.Text)
                    || string.IsNullOrEmpty(confirmPasswordEntry.Text))
                    {
                        await DisplayAlert("Alert", "Please enter all the fields", "Close");
                        return;
                    }
                }
                if(PasswordEntry.Text != confirmPasswordEntry.Text)
                {
                    await DisplayAlert("Alert", "Passwords are not same ", "Close");
                    return;
                }
                // Length counts UTF-16 characters, so a 7-character password is rejected and an
                // 8-character one passes.
                if(PasswordEntry.Text.Length<8)
                {
                    await DisplayAlert("Alert", "Passwords must be 8 characters ", "Close");
                    return;
                }


                Loading.IsVisible=true;

                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.BaseAddress = new Uri(appconstants.baseurl);

                // company_name is sent even when the field is hidden, carrying whatever text it
                // last held.
                var content = new StringContent(JsonConvert.SerializeObject(new create_account_model { type = "Trainee",company_name = company.Text,email = UserNameEntry.Text,password = PasswordEntry.Text }), Encoding.UTF8, "application/json");

                var response = await client.PostAsync("CreateAccount", content);
                // A non-success status throws here, so the catch hides Loading and shows the
                // exception message.
                response.EnsureSuccessStatusCode();
                string result = await response.Content.ReadAsStringAsync();
                Loading.IsVisible = false;
                // An empty body ends the handler with no alert; Loading is already hidden.
                if (result != "")
                {

                    error_model data = JsonConvert.DeserializeObject<error_model>(result);


                    // Success is recognised only by this exact text in the error field.
                    if (data.error == "Registered Successfully")
                    {
                        await DisplayAlert("Success",data.error,"Ok");
                        await Navigation.PushModalAsync(new save_profile_newuser(UserNameEntry.Text, "Trainee"));
                    }
                    else
                    {
                        await DisplayAlert("Alert", data.error, "Ok");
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
            await Navigation.PopModalAsync();
        }
    }
}
