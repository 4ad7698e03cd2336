using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using altevik.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace altevik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class confirmed_orders : ContentPage
    {
        string token;
       string type;
        public confirmed_orders(string tok,string type1)
        {
            InitializeComponent();
            Loading.IsVisible = false;
            token = tok;
            type = type1;
            topiclist2.RefreshCommand = new Command(() =>
            {
                gettopiclist();
                this.topiclist2.IsRefreshing = false;
            });
            gettopiclist();

        }
        async void topiclist2_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            var value = e.SelectedItem as ConfirmOrder;
            if (value == null)
                return;

            string topic_cod = value.Topic_code;

            bool answer=await   DisplayAlert("Alert", "Are you sure you want cancel", "Yes", "No");
            if(answer)
            {
                try
                {
                Loading.IsVisible = true;
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.BaseAddress = new Uri(appconstants.baseurl);
                StringContent contenterrorlog_alnelor = new StringContent(JsonConvert.SerializeObject(new topic_regisrtation
                {
                    token = token,
                    topic_code = topic_cod,
                    type=type
                }), Encoding.UTF8, "application/json");
                HttpResponseMessage responseerrorlog = await client.PostAsync("Final_Cancel", contenterrorlog_alnelor);
               
                responseerrorlog.EnsureSuccessStatusCode();
                var responmessageerrorlog = await responseerrorlog.Content.ReadAsStringAsync();
                if (responmessageerrorlog != "")
                {
                    var errorlogmodel = JsonConvert.DeserializeObject<error_model>(responmessageerrorlog);
                    if (errorlogmodel.error == "Session Expired")
                    {
                        Loading.IsVisible = true;
                        App.Tokendatabasecontroller.truncatetoken();
                        await DisplayAlert("", errorlogmodel.error, "close");
                        Application.Current.MainPage = new main_screen_altevik();
                    }
                    else
                    {
                        Loading.IsVisible = false;
                        await DisplayAlert("", errorlogmodel.error, "Close");
                        gettopiclist();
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
        async void gettopiclist()
        {
            try
            {
            Loading.IsVisible = true;
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.BaseAddress = new Uri(appconstants.baseurl);
            StringContent contenterrorlog_alnelor = new StringContent(JsonConvert.SerializeObject(new user_type_token
            {
                token = token,
                type=type

            }), Encoding.UTF8, "application/json");
            HttpResponseMessage responseerrorlog = await client.PostAsync("Myorders", contenterrorlog_alnelor);
            responseerrorlog.EnsureSuccessStatusCode();
            var responmessageerrorlog = await responseerrorlog.Content.ReadAsStringAsync();
            if (responmessageerrorlog != "")
            {
                var errorlogmodel = JsonConvert.DeserializeObject<Trainee_orders_model>(responmessageerrorlog);
                if (!string.IsNullOrEmpty(errorlogmodel.error))
                {
                    Loading.IsVisible = false;
                    await DisplayAlert("Alert", errorlogmodel.error, "Close");

                }
                else
                {
                    Loading.IsVisible = false;
                    if (errorlogmodel.orders.ConfirmOrder != null)
                    {
                        topiclist2.ItemsSource = new List<ConfirmOrder>(errorlogmodel.orders.ConfirmOrder);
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
