/*
 * Loads the course topics for the held token and type, lists them, and opens registration for a
 * chosen topic. The constructor stores both values and starts the first load, and pull-to-refresh
 * repeats it. Each load POSTs the token and type as JSON to the "GetCources" endpoint and either
 * fills the list, shows the server's error, or shows the exception message. A "Session Expired"
 * error clears the stored token and returns the app to its start screen. Picking a topic asks for
 * confirmation, then pushes the registration page with the token, type and that topic's fields.
 */
using Newtonsoft.Json;
using altevik.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace altevik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class trainee_mainpage : ContentPage
    {
        public string tok;
        public string type;
        public trainee_mainpage(string token,string type1)
        {
            InitializeComponent();
            Loading.IsVisible = false;
            tok = token;
            // The load is not awaited, so the refresh spinner is cleared at once while the request
            // runs on under the Loading indicator.
            topiclist.RefreshCommand = new Command(() =>
            {
                gettopiclist();

                topiclist.IsRefreshing = false;
            });
            // The type must be stored before the first load, because the request body serializes
            // it.
            type = type1;
            gettopiclist();
        }

        private async void topiclist_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as Result;
            // A null selection passes no topic on, so nothing opens.
            if (item == null)
                return;

            string topic_code= item.Topic_Code;
            string topicname = item.Topic_Name;
            string date = item.Date;
            string durat = item.Duration;
            string time = item.Time;
            string venue = item.Venue;
            var answer = await DisplayAlert("", "Are you sure you want view and register to this topic", "Yes", "No");
            if (answer)
            {
                await Navigation.PushAsync(new Topic_Registration(tok, topic_code,type, topicname,date,durat,time,venue));
            }
        }
        private async void gettopiclist()
        {
            try
            {
            Loading.IsVisible = true;
            var client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(
            new MediaTypeWithQualityHeaderValue("application/json"));
            client.BaseAddress = new Uri(appconstants.baseurl);
            var json = JsonConvert.SerializeObject(new user_type_token { token = tok, type = type });

            var contentPost = new StringContent(json, Encoding.UTF8, "application/json");
            var responsePost = await client.PostAsync("GetCources", contentPost);

            // A non-success status throws here and lands in the catch, which shows its message.
            responsePost.EnsureSuccessStatusCode();

            var result = await responsePost.Content.ReadAsStringAsync();
            if (result != "")
            {
                var res = JsonConvert.DeserializeObject<topic_details_model>(result);
                if (!string.IsNullOrEmpty(res.error))
                {
                    Loading.IsVisible = false;
                    await DisplayAlert("Alert", res.error, "Close");
                    // Only this exact error text logs the user out. Replacing MainPage, rather
                    // than pushing, leaves no way back to this page.
                    if (res.error == "Session Expired")
                    {
                        App.Tokendatabasecontroller.truncatetoken();
                        Application.Current.MainPage = new main_screen_altevik();

                    }
                }
                else
                {
                    Loading.IsVisible = false;
                    if (res.results != null)
                    {

                        topiclist.ItemsSource = new List<Result>(res.results);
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
                // Any network, status or JSON failure in the load ends here.
                Loading.IsVisible = false;
                await DisplayAlert("Alert", ex.Message, "Close");
            }
        }
    }
}
