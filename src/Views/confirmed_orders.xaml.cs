/*
 * Shows the user's confirmed orders, fetched from the "Myorders" endpoint, and lets the user
 * cancel one by tapping it, which posts to "Final_Cancel". The token and type given to the
 * constructor are kept in fields and sent with every request. A "Session Expired" reply clears the
 * stored token and replaces the main page. Any other non-empty cancel reply is shown, and then the
 * list is reloaded. Request and parse failures are caught and shown as an alert.
 */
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
            // Because gettopiclist is async void, this handler cannot await it, so IsRefreshing is
            // cleared at once, before the request finishes.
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
            // A cleared selection, or an item that is not a ConfirmOrder, gives null, so there is
            // nothing to cancel.
            if (value == null)
                return;

            string topic_cod = value.Topic_code;

            // A request is sent only when the user answers "Yes". Answering "No" leaves the order
            // untouched.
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
                StringContent content = new StringContent(JsonConvert.SerializeObject(new topic_regisrtation
                {
                    token = token,
                    topic_code = topic_cod,
                    type=type
                }), Encoding.UTF8, "application/json");
                HttpResponseMessage response = await client.PostAsync("Final_Cancel", content);
               
                // A non-success status throws here and lands in the catch, which hides the loading
                // indicator and shows the exception message.
                response.EnsureSuccessStatusCode();
                var result = await response.Content.ReadAsStringAsync();
                // An empty body skips both branches, so no message is shown and the list is not
                // reloaded.
                if (result != "")
                {
                    var res = JsonConvert.DeserializeObject<error_model>(result);
                    // This is an exact match on the error text. The stored token is truncated
                    // before navigating to main_screen_altevik, so the next screen starts without
                    // it.
                    if (res.error == "Session Expired")
                    {
                        Loading.IsVisible = true;
                        App.Tokendatabasecontroller.truncatetoken();
                        await DisplayAlert("", res.error, "close");
                        Application.Current.MainPage = new main_screen_altevik();
                    }
                    else
                    {
                        Loading.IsVisible = false;
                        await DisplayAlert("", res.error, "Close");
                        // Any other non-empty message is shown first, and then the list is fetched
                        // again.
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
        /// <summary>
        /// Posts the token and type to "Myorders" and binds the ConfirmOrder entries of the reply
        /// to topiclist2. Callers cannot await this method, so every exception is caught inside it.
        /// </summary>
        async void gettopiclist()
        {
            try
            {
            Loading.IsVisible = true;
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.BaseAddress = new Uri(appconstants.baseurl);
            StringContent content = new StringContent(JsonConvert.SerializeObject(new user_type_token
            {
                token = token,
                type=type

            }), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync("Myorders", content);
            response.EnsureSuccessStatusCode();
            var result = await response.Content.ReadAsStringAsync();
            if (result != "")
            {
                var res = JsonConvert.DeserializeObject<Trainee_orders_model>(result);
                // A non-empty error in the reply wins over any orders that come with it.
                if (!string.IsNullOrEmpty(res.error))
                {
                    Loading.IsVisible = false;
                    await DisplayAlert("Alert", res.error, "Close");

                }
                else
                {
                    Loading.IsVisible = false;
                    // When ConfirmOrder is null, the previous ItemsSource stays in place and only
                    // "No Data Present" is shown. Copying the entries into a new List gives the
                    // list view a fresh source reference on each load.
                    if (res.orders.ConfirmOrder != null)
                    {
                        topiclist2.ItemsSource = new List<ConfirmOrder>(res.orders.ConfirmOrder);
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
