/*
 * Shows the trainee's orders from the "Myorders" endpoint and lets the user tap an order to either
 * go on to payment or cancel it. Each request builds a new HttpClient and posts the stored token
 * and type, plus the order's topic code where needed, as JSON. The reply's error field carries the
 * outcome message. A "Session Expired" reply clears the stored token and replaces the main page
 * with main_screen_altevik. Any other message is shown and the list is fetched again.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using altevik.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace altevik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class trainee_orders : ContentPage
    {
        /// <summary>
        /// Both are set once in the constructor and sent in every request body; they are also
        /// passed on to final_submission.
        /// </summary>
        private string token, type;
        public trainee_orders(string tok, string type1)
        {
            InitializeComponent();
            token = tok;
            type = type1;
            Loading.IsVisible = false;
            // gettopiclist is async void and is not awaited, so IsRefreshing turns off without
            // waiting for the request; the Loading indicator covers the wait instead.
            topiclist1.RefreshCommand = new Command(() =>
            {
                gettopiclist();
                topiclist1.IsRefreshing = false;
            });
            // Also not awaited, so the constructor returns before any orders arrive.
            gettopiclist();
        }
        /// <summary>
        /// Tapping an order opens two prompts in turn. Closing the first with "Cancel" does not
        /// simply dismiss it; it leads to a second prompt that asks whether to cancel the order
        /// itself.
        /// </summary>
        private async void topiclist1_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            string topic_code, topicname, date, durat, time;
            Models.Myorder myorder = e.SelectedItem as Models.Myorder;
            // SelectedItem can be null, for example when the selection is cleared; the handler
            // then does nothing.
            if (myorder == null)
                return;
            topic_code = myorder.Topic_code;
            topicname = myorder.Topic_name;
            date = myorder.Date;
            durat = myorder.Duration;
            time = myorder.Time;
            // DisplayAlert returns true for "Go to Payment"; false falls through to the
            // order-cancel question below.
            if (await DisplayAlert("", "Do you want to", "Go to Payment", "Cancel"))
            {
                try
                {
                Loading.IsVisible = true;
                var client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(

                      new MediaTypeWithQualityHeaderValue("application/json"));
                client.BaseAddress = new Uri(appconstants.baseurl);
                var content = new StringContent(JsonConvert.SerializeObject(new altevik.Models.topic_regisrtation { token = token, topic_code = topic_code, type = type }), Encoding.UTF8, "application/json");
                HttpResponseMessage response = await client.PostAsync("Submit_check", content);
                // A non-2xx status throws here and is shown by the catch as an alert carrying the
                // exception message.
                response.EnsureSuccessStatusCode();
                string result = await response.Content.ReadAsStringAsync();
                // An empty body is skipped; a non-empty body is read as an error_model whose error
                // text decides the next step.
                if (result != "")
                {
                    altevik.Models.error_model error = JsonConvert.DeserializeObject<altevik.Models.error_model>(result);
                    if (error.error == "Session Expired")
                    {
                        Loading.IsVisible = false;
                        App.Tokendatabasecontroller.truncatetoken();
                        await DisplayAlert("", error.error, "close");
                        Application.Current.MainPage = new main_screen_altevik();
                    }
                    else
                    {
                        Loading.IsVisible = false;
                        // Only the exact text "Verified" opens final_submission with the order's
                        // topic, date, duration and time; any other text is shown and the list is
                        // reloaded to match the server.
                        if (error.error == "Verified")
                        {
                            await Navigation.PushAsync(new final_submission(token, type, topic_code, topicname, date, durat, time));
                        }
                        else
                        {
                            await DisplayAlert("", error.error, "Close");
                            gettopiclist();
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
            else if (await DisplayAlert("", " Are you sure you want cancel", "Yes", "No"))
            {
                try
                {
                Loading.IsVisible = true;
                var client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(

                      new MediaTypeWithQualityHeaderValue("application/json"));
                client.BaseAddress = new Uri(appconstants.baseurl);
                var content = new StringContent(JsonConvert.SerializeObject(new altevik.Models.topic_regisrtation { token = token, topic_code = topic_code, type = type }), Encoding.UTF8, "application/json");
                // Sends the same body as the payment check but to "Cancel"; every reply other than
                // "Session Expired" is shown and followed by a reload.
                HttpResponseMessage response = await client.PostAsync("Cancel", content);
                response.EnsureSuccessStatusCode();
                string result = await response.Content.ReadAsStringAsync();
                if (result != "")
                {
                    altevik.Models.error_model error = JsonConvert.DeserializeObject<altevik.Models.error_model>(result);
                    if (error.error == "Session Expired")
                    {
                        Loading.IsVisible = false;
                        App.Tokendatabasecontroller.truncatetoken();
                        await DisplayAlert("", error.error, "close");
                        Application.Current.MainPage = new main_screen_altevik();
                    }
                    else
                    {
                        Loading.IsVisible = false;
                        await DisplayAlert("", error.error, "Close");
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
        /// Posts the token and type to "Myorders" and binds the returned orders to topiclist1; the
        /// same method serves the first load, pull-to-refresh and the reloads after a server
        /// message.
        /// </summary>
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
            var content = new StringContent(JsonConvert.SerializeObject(new altevik.Models.user_type_token { token = token, type = type }), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync("Myorders", content);
            response.EnsureSuccessStatusCode();
            string result = await response.Content.ReadAsStringAsync();
            Loading.IsVisible = false;
            if (result != "")
            {
                altevik.Models.Trainee_orders_model res = JsonConvert.DeserializeObject<altevik.Models.Trainee_orders_model>(result);
                // A non-empty error is shown and the list already on screen is left as it was.
                if (!string.IsNullOrEmpty(res.error))
                {
                    await DisplayAlert("Alert", res.error, "Close");
                }
                else
                {
                    // The orders are copied into a new List used as ItemsSource; when myorders is
                    // null, "No Data Present" is shown and the previous items stay.
                    if (res.orders.myorders != null)
                        topiclist1.ItemsSource = new List<altevik.Models.Myorder>(res.orders.myorders);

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
                // Network, HTTP status and JSON errors from the steps above all end here as an
                // alert carrying the exception message.
                Loading.IsVisible = false;
                await DisplayAlert("Alert", ex.Message, "Close");
            }
        }
    }
}
