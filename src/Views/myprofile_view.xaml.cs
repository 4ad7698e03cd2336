/*
 * Drives a profile page that talks to a JSON web service. The constructor stores the session token
 * and account type, then starts getdetails, which posts them to MyDetails and fills the basic
 * contact fields. Tapping update shows the updates panel, hides the password panel, and posts to
 * Getfulldetails to fill the editable business fields; btn_update_Clicked sends those fields back
 * to UpdateProfile. changepass_Clicked shows the password panel instead, and
 * Changepasswordapi_Clicked posts the old and new passwords to ChangePassword. Each request builds
 * its own HttpClient against appconstants.baseurl, shows the Loading indicator, and reports server
 * messages or exceptions in an alert, while a "Session Expired" reply from a save call clears the
 * stored token and replaces the main page.
 */
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http.Headers;
using System.Net.Http;
using altevik.Models;
using Xamarin.Essentials;

namespace altevik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class myprofile_view : ContentPage
    {
        /// <summary>
        /// The token and type go into every request body; they are set once in the constructor and
        /// never changed afterwards.
        /// </summary>
        string token;
        string type;
        public myprofile_view(string tok,string type1)
        {
            InitializeComponent();
            token = tok;
            type = type1;
            // getdetails is async void, so the constructor returns before the request finishes;
            // the fields fill in later, and its exceptions are caught inside it rather than here.
            getdetails();
        }

        async void update_Clicked(object sender, EventArgs e)
        {
            // The panels swap before the request starts, so the form appears even if loading then
            // fails.
            password.IsVisible = false;
            updates.IsVisible = true;
            try
            {
            Loading.IsVisible = true;
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.BaseAddress = new Uri(appconstants.baseurl);
            // This is the same token and type body that MyDetails receives, but it is posted to
            // Getfulldetails and the reply is read as user_info_model.
            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new user_type_token { token = token, type = type}), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync("Getfulldetails", content);
            // EnsureSuccessStatusCode throws on a non-success status, which sends control to the
            // catch block and its alert.
            response.EnsureSuccessStatusCode();
            string result = await response.Content.ReadAsStringAsync();
            if (result != "")
            {
                var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<user_info_model>(result);
                // A non-empty error field in the reply takes priority over any profile data it
                // carries.
                if (!string.IsNullOrEmpty(obj.error))
                {
                    Loading.IsVisible = false;
                    await DisplayAlert("Alert", obj.error, "Close");
                }
                else
                {
                    Loading.IsVisible = false;
                    if (obj.myprofile != null)
                    {
                        // myprofile is a collection and every item writes to the same controls, so
                        // with several entries the last one wins, and an empty list leaves the
                        // fields unchanged without any alert.
                        foreach (var item in obj.myprofile)
                        {
                            website.Text = item.website;
                            address.Text = item.address;
                            pincode.Text = item.pincode;
                            country.Text = item.country;
                            bussines.Text = item.Businessact;
                            // The checkboxes are only ever set to true here; any stored value
                            // other than "Yes" leaves the box in its current state, for example
                            // from an earlier tap of update.
                            if(item.terms != null && item.terms.ToString()== "Yes")
                            {
                                tc.IsChecked = true;
                            }
                            if (item.mailupdate != null && item.mailupdate.ToString() == "Yes")
                            {
                                mailsub.IsChecked = true;
                            }

                        }
                    }
                    else
                    {
                        Loading.IsVisible = false;
                        await DisplayAlert("Alert", "No Data Present", "Close");
                    }

                }
            }
            }
            catch (Exception ex)
            {
                Loading.IsVisible = false;
                await DisplayAlert("Alert", ex.Message, "Close");
            }
        }

        /// <summary>
        /// Unchecked boxes leave these values null rather than "No", so the server receives either
        /// "Yes" or null for terms and mailupdate.
        /// </summary>
        async void btn_update_Clicked(object sender, EventArgs e)
        {
            string termscheck = null;
            string mailchecked = null;
            if (tc.IsChecked)
            {
                termscheck = "Yes";
            }
            if (mailsub.IsChecked)
            {
                mailchecked = "Yes";
            }
            try
            {
            Loading.IsVisible = true;
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.BaseAddress = new Uri(appconstants.baseurl);
            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new Myprofile { token = token, type = type, website = website.Text, address = address.Text,
                pincode = pincode.Text, country = country.Text,Businessact=bussines.Text,terms=termscheck, mailupdate = mailchecked }), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync("UpdateProfile", content);
            response.EnsureSuccessStatusCode();
            string result = await response.Content.ReadAsStringAsync();
            if (result != "")
            {
                // The reply is read as error_model, and its error text is shown in both branches,
                // so any message the server returns, including one reporting success, reaches the
                // user through this field.
                var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<error_model>(result);
                // The comparison is exact and case-sensitive; only the literal text "Session
                // Expired" logs the user out.
                if (obj.error == "Session Expired")
                {
                    Loading.IsVisible = false;
                    await DisplayAlert("", obj.error, "close");
                    // The stored token is cleared before the page swap, so the new main screen
                    // starts without the old session.
                    App.Tokendatabasecontroller.truncatetoken();
                    Application.Current.MainPage = new main_screen_altevik();
                }
                else
                {
                    Loading.IsVisible = false;
                    await DisplayAlert("", obj.error, "Close");
                }
            }
            }
            catch (Exception ex)
            {
                Loading.IsVisible = false;
                await DisplayAlert("Alert", ex.Message, "Close");
            }
        }

        /// <summary>
        /// This handler only toggles visibility, which is the reverse of the panel swap in
        /// update_Clicked.
        /// </summary>
        void changepass_Clicked(object sender, EventArgs e)
        {
            password.IsVisible = true;
            updates.IsVisible = false;
        }

        async void Changepasswordapi_Clicked(object sender, EventArgs e)
        {
            try
            {
            Loading.IsVisible = true;
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.BaseAddress = new Uri(appconstants.baseurl);
            // The old and new password entries are taken as typed and sent in the same body as the
            // token and type.
            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new changepassword_model { token = token, type = type, New_pass = new_pass.Text, Old_pass = old_pass.Text }), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync("ChangePassword", content);
            response.EnsureSuccessStatusCode();
            string result = await response.Content.ReadAsStringAsync();
            if (result != "")
            {
                var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<error_model>(result);
                // Session handling here is the same as in btn_update_Clicked.
                if(obj.error == "Session Expired")
                {
                    Loading.IsVisible = false;
                    await DisplayAlert("", obj.error, "close");
                    App.Tokendatabasecontroller.truncatetoken();
                    Application.Current.MainPage = new main_screen_altevik();
                }
                else
                {
                    Loading.IsVisible = false;
                    await DisplayAlert("", obj.error, "Close");
                }
                
            }
            }
            catch (Exception ex)
            {
                Loading.IsVisible = false;
                await DisplayAlert("Alert", ex.Message, "Close");
            }
        }

        /// <summary>
        /// Runs once from the constructor to load the read-only contact details.
        /// </summary>
        async void getdetails()
        {
            try
            {
            Loading.IsVisible = true;
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.BaseAddress = new Uri(appconstants.baseurl);
            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new user_type_token { token = token, type = type}), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync("MyDetails", content);
            response.EnsureSuccessStatusCode();
            string result = await response.Content.ReadAsStringAsync();
            if (result != "")
            {
                var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<myprofile_model>(result);
                if (!string.IsNullOrEmpty(obj.error))
                {
                    Loading.IsVisible = false;
                    await DisplayAlert("Alert", obj.error, "Close");
                }
                else
                {
                    Loading.IsVisible = false;
                    // Only an email exactly equal to the empty string counts as no data; a null
                    // email takes the first branch and the labels are assigned whatever the reply
                    // holds.
                    if (obj.email != string.Empty)
                    {
                        username.Text = obj.username;
                        email.Text = obj.email;
                        phone.Text = obj.phone;
                        company.Text = obj.company;
                    }
                    else
                    {
                        Loading.IsVisible = false;
                        await DisplayAlert("Alert", "No Data Present", "Close");
                    }
                }
            }
            }
            catch (Exception ex)
            {
                // Network failures, non-success status codes and JSON parse errors all end here,
                // and the exception message is shown in the alert.
                Loading.IsVisible = false;
                await DisplayAlert("Alert", ex.Message, "Close");
            }
        }
    }
}
