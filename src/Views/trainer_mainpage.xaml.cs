/*
 * Loads a list of topics from the web service and lets the user pick one to register for. The
 * constructor stores the token and type, wires pull-to-refresh to the loader and starts the first
 * load. gettopiclist posts both values as JSON to GetCources and binds the returned results to the
 * list. Server errors are shown in an alert, and a "Session Expired" error also clears the stored
 * token and returns the app to the main screen. Selecting a topic asks for confirmation, then
 * opens Topic_Registration with that topic's details.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using altevik.Models;
using altevik;

namespace altevik.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class trainer_mainpage : ContentPage
	{
        string token, type;

        public trainer_mainpage (string toke,string type1)
		{
			InitializeComponent ();
            Loading.IsVisible = false;
            token = toke;
            type = type1;

            this.topiclist5.RefreshCommand = new Command(() =>
            {
                gettopiclist();

                // gettopiclist is async void and not awaited, so the refresh spinner is cleared as
                // soon as the request starts, not when it finishes.
                this.topiclist5.IsRefreshing = false;
            });

            gettopiclist();
        }
      

        async void topiclist5_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as Result;
            // Returns when nothing is selected or the item is not a Result.
            if (item == null)
                return;
            string topic_code = item.Topic_Code;
            string topicname = item.Topic_Name;
            string date = item.Date;
            string durat = item.Duration;
            string time = item.Time;
            string venue = item.Venue;

            bool answer1 = await DisplayAlert("", "Are you sure you want view and register to this topic", "Yes", "No");
            if (answer1)
            {
                await Navigation.PushAsync(new Topic_Registration(token, topic_code, type, topicname, date, durat, time, venue));
            }
        }

        async void gettopiclist()
        {
            try
            {
            Loading.IsVisible = true;

            var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.BaseAddress = new Uri(appconstants.baseurl);
            var content = new StringContent(JsonConvert.SerializeObject(new user_type_token() {token=token,type=type }), System.Text.Encoding.UTF8, "application/json");
            var response = await httpClient.PostAsync("GetCources", content);
            // A non-success status throws here, and the catch below shows its message.
            response.EnsureSuccessStatusCode();
            var result = await response.Content.ReadAsStringAsync();
            
            if(result != "")
            {
                topic_details_model res = JsonConvert.DeserializeObject<topic_details_model>(result);
                if (!string.IsNullOrEmpty(res.error))
                {
                    Loading.IsVisible = false;
                    await DisplayAlert("Alert", res.error, "Close");
                    // Exact string match, so any other error text only shows the alert.
                    if (res.error == "Session Expired")
                    {
                        App.Tokendatabasecontroller.truncatetoken();
                        // Replacing MainPage discards the whole navigation stack.
                        Xamarin.Forms.Application.Current.MainPage = new main_screen_altevik();
                    }
                }
                else
                {
                    Loading.IsVisible = false;
                    if (res.results != null)
                    {
                        topiclist5.ItemsSource = new List<Result>(res.results);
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
                // Catches network, status and JSON errors alike and hides the loading indicator
                // before alerting.
                Loading.IsVisible = false;
                await DisplayAlert("Alert", ex.Message, "Close");
            }
        }
    }
}
