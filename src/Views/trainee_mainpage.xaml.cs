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
            topiclist.RefreshCommand = new Command(() =>
            {
                gettopiclist();

                topiclist.IsRefreshing = false;
            });
            type = type1;
            gettopiclist();
        }

        private async void topiclist_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var items = e.SelectedItem as Result;
            if (items == null)
                return;

            string topic_code= items.Topic_Code;
            string topicname = items.Topic_Name;
            string date = items.Date;
            string durat = items.Duration;
            string time = items.Time;
            string venue = items.Venue;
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
            var handler2 = new HttpClient();
            handler2.DefaultRequestHeaders.Accept.Clear();
            handler2.DefaultRequestHeaders.Accept.Add(
            new MediaTypeWithQualityHeaderValue("application/json"));
            handler2.BaseAddress = new Uri(appconstants.baseurl);
            var registerData = JsonConvert.SerializeObject(new user_type_token { token = tok, type = type });

            var contentPost = new StringContent(registerData, Encoding.UTF8, "application/json");
            var responsePost = await handler2.PostAsync("GetCources", contentPost);

            responsePost.EnsureSuccessStatusCode();

            var result2 = await responsePost.Content.ReadAsStringAsync();
            if (result2 != "")
            {
                var res = JsonConvert.DeserializeObject<topic_details_model>(result2);
                if (!string.IsNullOrEmpty(res.error))
                {
                    Loading.IsVisible = false;
                    await DisplayAlert("Alert", res.error, "Close");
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
                Loading.IsVisible = false;
                await DisplayAlert("Alert", ex.Message, "Close");
            }
        }
    }
}
