/*
 * Completes a login by checking a one-time code typed by the user against the server, then opens
 * the right home page for the account type. The constructor keeps the user's email and account
 * type. The button handler posts the typed code, type and email as JSON to the Login endpoint. It
 * then either shows the server's error text or stores the returned token and replaces the app's
 * root page.
 */
using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace altevik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class otp_page : ContentPage
    {
        private string otp1;
        private string uname;
        /// <summary>
        /// Filled from the successful login reply and handed on to the next page and the token
        /// record.
        /// </summary>
        private string token;
        /// <summary>
        /// "Trainee" selects the trainee path; any other value, including null, takes the trainer
        /// path.
        /// </summary>
        private string type;

        public otp_page(string otp,string user,string type1)
        {
            InitializeComponent();
            uname = user;
            type = type1;
            otp1 = otp;
            // The loading indicator stays hidden until a submit starts.
            this.Loading.IsVisible = false;

        }
        [Obsolete]
        async void Button_Clicked(object sender, EventArgs e)
        {
            this.Loading.IsVisible = true;
            // A null or empty entry is rejected here, before any network request is made.
            if (string.IsNullOrEmpty(OTPEntry.Text))
            {
                this.Loading.IsVisible = false;
                await DisplayAlert("Alert", "please Enter OTP", "Close");
            }
            else
            {
                try
                {
                    this.Loading.IsVisible = true;
                    var httpClient = new HttpClient();
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    // The relative path "Login" below is resolved against this base address.
                    httpClient.BaseAddress = new Uri(appconstants.baseurl);
                    StringContent content = new StringContent(JsonConvert.SerializeObject(new altevik.Models.login_model
                    {
                        otp = OTPEntry.Text, type = type, email = uname
                    }), Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await httpClient.PostAsync("Login", content);
                    // A non-success status throws here and is reported by the catch block.
                    response.EnsureSuccessStatusCode();

                    string userJson = await response.Content.ReadAsStringAsync();
                    // An empty reply body shows no alert and does not navigate.
                    if (userJson != "")
                    {
                        altevik.Models.login_model log = JsonConvert.DeserializeObject<altevik.Models.login_model>(userJson);
                        // A non-empty error field means the server refused the code, and its text
                        // is shown unchanged.
                        if (!(string.IsNullOrEmpty(log.error)))
                        {
                            this.Loading.IsVisible = false;
                            await DisplayAlert("Alert", log.error, "Close");
                        }
                        else
                        {
                            
                            this.Loading.IsVisible = false;
                            token = log.token;
                            if (type == "Trainee")
                            {
                                // Only the trainee path also writes the token and type into the
                                // app's property dictionary; both paths save a token record.
                                Application.Current.Properties["token"] = token;
                                Application.Current.Properties["type"] = "Trainee";
                                altevik.Models.sql_token_store ts = new altevik.Models.sql_token_store
                                {
                                    token = token,
                                    type = "Trainee",
                                    email = uname,
                                    Id = 0
                                };
                                App.Tokendatabasecontroller.savetoken(ts);
                                // Replacing MainPage swaps out the whole navigation root, so this
                                // page cannot be returned to.
                                Application.Current.MainPage = new trainee_masterpage(token,"Trainee",log.email);
                                
                            }
                            else
                            {
                                altevik.Models.sql_token_store ts = new altevik.Models.sql_token_store
                                {
                                    token = token,
                                    type = "Trainer",
                                    email = uname,
                                    Id = 0
                                };
                                App.Tokendatabasecontroller.savetoken(ts);
                                // The trainer page takes email first and token last, the reverse
                                // of the trainee page's order.
                                Application.Current.MainPage = new trainer_masterpage(log.email, "Trainer", token);

                            }


                        }

                    }

                }
                catch (Exception e1)
                {
                    // Network, status and JSON failures all end here, and the exception message is
                    // shown.
                    this.Loading.IsVisible = false;
                    await DisplayAlert("Alert", e1.Message, "Close");
                }
            }
        }
    }
}
