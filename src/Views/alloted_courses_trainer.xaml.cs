/*
 * Loads the topics allotted to a trainer into topiclist10 and lets the trainer cancel one by
 * tapping it. The token and type fields are set once in the constructor and sent with both
 * requests. loadtopics posts them to "Trainer_orders" and binds the returned list. Selecting an
 * item posts its topic code to "cancel_order_trainer" after a Yes/No prompt. Either call reacts to
 * a "Session Expired" error by clearing the stored token and replacing the root page with
 * main_screen_altevik, and shows other errors or exceptions in an alert.
 */
namespace altevik.Views
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using altevik.Models;
    /// <summary>
    /// Page listing the topics allotted to a trainer.
    /// </summary>

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class alloted_courses_trainer : ContentPage
    {
        /// <summary>
        /// Credential sent in the body of every request from this page; set once in the
        /// constructor.
        /// </summary>
        string token;
        string type;
        /// <summary>
        /// Initializes a new instance of the <see cref="alloted_courses_trainer"/> class.
        /// </summary>
        public alloted_courses_trainer(string tok,string type1)
        {
            InitializeComponent();
            token = tok;
            type = type1;
            // loadtopics is async void, so it returns at its first await and IsRefreshing is
            // cleared before the response arrives; the Loading indicator covers the wait instead.
            topiclist10.RefreshCommand = new Command(() => { loadtopics(); topiclist10.IsRefreshing = false; });
            Loading.IsVisible = false;
            loadtopics();
        }
        /// <summary>
        /// Loads the topics allotted to the trainer.
        /// </summary>
        private async void loadtopics()
        {
            try
            {
            Loading.IsVisible = true;
            // A new client is built per call, with a JSON Accept header and appconstants.baseurl
            // as the base for the relative "Trainer_orders" path.
            var client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            client.BaseAddress = new Uri(appconstants.baseurl);
            HttpContent content = new StringContent(JsonConvert.SerializeObject(new user_type_token() { token = token, type = type }), Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync("Trainer_orders", content);
            // A non-success status throws here, which lands in the catch block that hides Loading
            // and shows the exception message.
            response.EnsureSuccessStatusCode();

            string result = await response.Content.ReadAsStringAsync();

            if (result != "")
            {
                trainer_alloted_topic res = JsonConvert.DeserializeObject<trainer_alloted_topic>(result);

                // A non-empty error field is handled first, so any topic list in the same response
                // is ignored.
                if (!string.IsNullOrEmpty(res.error))
                {
                    Loading.IsVisible = false;
                    // Matched by exact text; after clearing the token and swapping the root page,
                    // return skips the generic alert below.
                    if (res.error == "Session Expired")
                    {
                        await DisplayAlert("", res.error, "close");
                        App.Tokendatabasecontroller.truncatetoken();
                        Xamarin.Forms.Application.Current.MainPage = new main_screen_altevik();
                        return;
                    }
                    await DisplayAlert("Alert", res.error, "Close");
                }
                else
                {
                    Loading.IsVisible = false;
                    if (res != null)
                    {
                        if (res.trainer_alloted_topics != null)
                        {
                            // The topics are copied into a new List; a null topic list instead
                            // shows "No Data Present".
                            topiclist10.ItemsSource = new List<TrainerAllotedTopic>(res.trainer_alloted_topics);
                        }
                        else
                        {
                            Loading.IsVisible = false;
                            await DisplayAlert("Alert", "No Data Present", "Close");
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
        /// Handles the ItemSelected event of the topiclist10 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectedItemChangedEventArgs"/> instance containing the event data.</param>
        private async void topiclist10_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared, so that event is ignored.
            var item = e.SelectedItem as TrainerAllotedTopic;
            if (item == null)
            {
                return;
            }
            string topic_code = item.Topic_Code;
            // DisplayAlert returns true for "Yes"; "No" ends the handler without any request.
            bool answer = await DisplayAlert("", "Are you sure you want to cancel", "Yes","No");
            if (answer)
            {
                try
                {
                Loading.IsVisible = true;
                var client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                client.BaseAddress = new Uri(appconstants.baseurl);
                // The request body adds the selected item's Topic_Code to the same token and type
                // used for loading.
                HttpContent content = new StringContent(JsonConvert.SerializeObject(new topicregistration_model() { token = token,type =type,topiccode=topic_code }), Encoding.UTF8, "application/json");

                HttpResponseMessage response = await client.PostAsync("cancel_order_trainer", content);
                response.EnsureSuccessStatusCode();

                string result = await response.Content.ReadAsStringAsync();
                if (result != "")
                {
                    Loading.IsVisible = false;

                    // The reply is read only as an error_model, so whatever its error text says is
                    // what the user sees.
                    error_model res = JsonConvert.DeserializeObject<error_model>(result);
                    if (res.error == "Session Expired")
                    {
                        // The token is cleared before the alert here, whereas loadtopics shows the
                        // alert first; both end on main_screen_altevik.
                        App.Tokendatabasecontroller.truncatetoken();
                        await DisplayAlert("", res.error, "close");
                        Xamarin.Forms.Application.Current.MainPage = new main_screen_altevik();
                    }
                    else
                    {
                       // Any other error text, including an empty one, is shown in a plain alert
                       // with no further action.
                       await DisplayAlert("", res.error, "Close");

                    }
                }
                }
                catch (Exception ex)
                {
                    // Covers network failures, non-success status codes and JSON parse errors
                    // raised in the request above.
                    Loading.IsVisible = false;
                    await DisplayAlert("Alert", ex.Message, "Close");
                }
            }
        }
    }
}
