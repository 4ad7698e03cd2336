/*
 * A trainer's orders page that fetches the trainer's orders from the server and lets the trainer
 * cancel one by tapping it. Both the load and the cancel POST the stored token and type as JSON to
 * an endpoint under appconstants.baseurl, and both read an error field from the reply. A "Session
 * Expired" error clears the stored token and replaces the app's main page, which leaves this page.
 * Pull-to-refresh and each completed cancel call loadtopics again, so the list always shows a
 * fresh server copy.
 */
using Plugin.Connectivity;
using altevik.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace altevik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class intrested_topics_trainer : ContentPage
    {
        String token;
        String type;

        public intrested_topics_trainer(String tok, String type1)
        {
            InitializeComponent();
            // loadtopics is async void and returns at its first await, so IsRefreshing is cleared
            // before the request finishes; the Loading indicator covers the rest of the wait.
            topiclist8.RefreshCommand = new Command(() =>
            {
                loadtopics();

                topiclist8.IsRefreshing = false;
            });

            token = tok;
            type = type1;
            Loading.IsVisible = false;
            loadtopics();
        }
        /// <summary>
        /// Rebuilds the list from the Trainer_orders reply. Any exception, including a non-success
        /// status from EnsureSuccessStatusCode, is caught and its message shown in an alert.
        /// </summary>
        private async void loadtopics()
        {
            try
            {
            Loading.IsVisible = true;

            // Each call builds its own HttpClient with the JSON Accept header and the base
            // address, so the relative path on PostAsync resolves against appconstants.baseurl.
            HttpClient client = new HttpClient();

            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.BaseAddress = new Uri(appconstants.baseurl);
            user_type_token data = new user_type_token() { token = token, type = type };
            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");

            var response = await client.PostAsync("Trainer_orders", content);
            response.EnsureSuccessStatusCode();
            string message = await response.Content.ReadAsStringAsync();
            if (message != "")
            {
                var res = Newtonsoft.Json.JsonConvert.DeserializeObject<trainer_orders_model>(message);
                // A non-empty error field takes priority: the orders in the same reply are not
                // shown.
                if (!String.IsNullOrEmpty(res.error))
                {
                    Loading.IsVisible = false;
                    // The match is exact, so any other wording of the error only shows an alert
                    // and keeps the session.
                    if (res.error == "Session Expired")
                    {
                        await DisplayAlert("", res.error, "close");
                        App.Tokendatabasecontroller.truncatetoken();
                        Application.Current.MainPage = new main_screen_altevik();
                    }
                    else
                    {
                        await DisplayAlert("Alert", res.error, "Close");
                    }
                }
                else
                {
                    
                    Loading.IsVisible = false;

                    // A null trainer_orders list is reported as "No Data Present". An empty list
                    // is still bound and shows no rows.
                    if (res.trainer_orders!=null)
                    {
                        topiclist8.ItemsSource = new List<TrainerOrder>(res.trainer_orders);
                    }
                    else{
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
        /// Tapping an order asks to cancel it. SelectedItem is null when the selection is cleared,
        /// and that case returns without a prompt.
        /// </summary>
        private async void topiclist8_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as TrainerOrder;
            if (item == null)
                return;

            var topic_code = item.Topic_Code;

            try
            {
                var answer = await DisplayAlert("", "Are you sure you want to cancel", "Yes", "No");
                if (answer)
                {
                    
                    Loading.IsVisible = true;

                    HttpClient client = new HttpClient();

                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.BaseAddress = new Uri(appconstants.baseurl);
                    // The request adds the tapped order's Topic_Code to the same token and type
                    // sent by loadtopics.
                    topicregistration_model data = new topicregistration_model() { token = token, type = type,topiccode=topic_code };
                    var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");

                    var response = await client.PostAsync("cancel_order_trainer", content);
                    response.EnsureSuccessStatusCode();
                    string message = await response.Content.ReadAsStringAsync();
                    if (message != "")
                    {
                       
                        Loading.IsVisible = false;

                        var res = Newtonsoft.Json.JsonConvert.DeserializeObject<error_model>(message);
                        // Here the token is cleared before the alert, while loadtopics shows the
                        // alert first. Either way the user ends on main_screen_altevik.
                        if (res.error == "Session Expired")
                        {
                            App.Tokendatabasecontroller.truncatetoken();
                            await DisplayAlert("", res.error, "close");

                            Application.Current.MainPage = new main_screen_altevik();

                        }
                        else
                        {
                            // Any other error value, empty included, is shown as the outcome
                            // message. The list is then reloaded so a cancelled order drops out.
                            await DisplayAlert("", res.error, "Close");
                            loadtopics();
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
