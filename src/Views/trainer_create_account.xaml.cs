/*
 * Lets a trainer sign up. The button handler checks the three entries, posts the email and
 * password as JSON to the CreateAccount endpoint, and reads an error_model reply whose error text
 * also carries the success message. On success it opens the profile page modally with the email
 * and the "Trainer" type. The Loading indicator is shown during the request and hidden once a
 * non-empty reply is read or an exception is caught.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using altevik.Models;

namespace altevik.Views
{


    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class trainer_create_account : ContentPage
    {
        public trainer_create_account()
        {
            InitializeComponent();
            // The indicator starts hidden; the handler shows it only after the input passes
            // validation.
            Loading.IsVisible = false;
        }

       

        async private void signup23_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Empty fields stop here, so the Text values compared and measured below are never
                // null.
                if (String.IsNullOrEmpty(UserNameEntry.Text) || String.IsNullOrEmpty(PasswordEntry.Text) || string.IsNullOrEmpty(confirmPasswordEntry.Text))
                {
                    await DisplayAlert("Alert", "Please enter all the fields", "Close");
                    return;
                }
                else
                {
                    if (this.PasswordEntry.Text != this.confirmPasswordEntry.Text)
                    {
                        await DisplayAlert("Alert", "Passwords are not same ", "Close");
                        return;
                    }
                    else
                    {
                        // The length check runs only after both entries match, so "abc12345" (8
                        // characters) is sent while "abc1234" (7) gets the alert below.
                        if (PasswordEntry.Text.Length >= 8)
                        {

                            Loading.IsVisible = true;

                            HttpClient client = new HttpClient();
                            client.DefaultRequestHeaders.Accept.Clear();
                            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                            // The relative path "CreateAccount" in the POST below resolves against
                            // this base address.
                            client.BaseAddress = new Uri(appconstants.baseurl);

                            var json = JsonConvert.SerializeObject(new create_account_model { type = "Trainer", email = UserNameEntry.Text , password = PasswordEntry.Text });
                            var content = new StringContent(json, Encoding.UTF8, "application/json");
                            HttpResponseMessage response = await client.PostAsync("CreateAccount", content);
                            // A non-success status throws HttpRequestException, which the catch
                            // below shows as an alert.
                            response.EnsureSuccessStatusCode();
                            string responseContent = await response.Content.ReadAsStringAsync();
                            // With an empty body nothing below runs, so no alert appears and the
                            // indicator stays as it is.
                            if (responseContent != "")
                            {
                                Loading.IsVisible = false;
                                var data = JsonConvert.DeserializeObject<error_model>(responseContent);

                                // Success is recognised only by this exact text; any other text is
                                // shown as a failure alert.
                                if (data.error == "Registered Successfully")
                                {
                                    await DisplayAlert("Success", data.error, "Cancel");
                                    // Passes the entered email and the same "Trainer" type that
                                    // was sent in the request.
                                    await Navigation.PushModalAsync(new save_profile_newuser(UserNameEntry.Text, "Trainer"));

                                }
                                else
                                {
                                    await DisplayAlert("Alert", data.error, "Cancel");
                                }
                            }


                        }
                        else
                        {
                            await DisplayAlert("Alert", "Passwords must be 8 characters ", "Close");
                            return;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Failures from the request or from JSON parsing end here, and hiding the
                // indicator clears the loading state before the alert.
                Loading.IsVisible = false;
                await DisplayAlert("Alert", ex.Message, "Close");
            }
           
        }
    }
}
