/*
 * Shows a topic's details fetched from a server and lets the user register for it, branching on
 * whether the user type is "Trainee" or "Trainer". The constructor copies its arguments into
 * fields and starts loadlist, which posts the token, type and topic code to "CourceDetails" and
 * binds the returned results to topiclist. register_Clicked confirms with the user, then a trainee
 * goes through "Topic_Register" and, on agreement, "Submit_check" before reaching
 * final_submission, while a trainer posts once to "Trainer_topic_register". Each request builds
 * its own HttpClient and toggles the Loading indicator, and the registration calls react to a
 * "Session Expired" reply by clearing the stored token and replacing the app's main page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public partial class Topic_Registration : ContentPage
    {
        /// <summary>
        /// Sent in every request body and forwarded to final_submission.
        /// </summary>
        string token;
        string topic_code;
        /// <summary>
        /// Compared exactly with "Trainee" and "Trainer"; any other value makes the register button
        /// do nothing after the confirmation dialog.
        /// </summary>
        string type;
        /// <summary>
        /// top_name, date, duration and time are only forwarded to final_submission, except
        /// top_name, which the trainer request also sends.
        /// </summary>
        string top_name;
        string duration;
        string time;
        string date;
        /// <summary>
        /// Only sent in the trainer registration request.
        /// </summary>
        string venue;
        public Topic_Registration(string tok, string topic, string type1, string topname, string date1, string dura, string tim, string ven)
        {
            InitializeComponent();

            // Hidden at first; loadlist shows it again while its request runs.
            Loading.IsVisible = false;
            top_name = topname;
            duration = dura;
            date = date1;
            time = tim;
            token = tok;
            type = type1;
            venue = ven;
            topic_code = topic;
            // loadlist is async void, so the constructor returns before the request finishes and
            // the list fills in later; its failures are caught inside it, not here.
            loadlist();
        }

        /// <summary>
        /// Fetches the topic details and binds them to topiclist, or shows the server's error or a
        /// "No Data Present" alert.
        /// </summary>
        private async void loadlist()
        {
            try
            {
            Loading.IsVisible = true;
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // Relative paths such as "CourceDetails" are resolved against this base address.
            client.BaseAddress = new Uri(appconstants.baseurl);

            var data = new topicregistration_model
            {
                token = token,
                type = type,
                Topic_Code = topic_code
               
            };
            var json = JsonConvert.SerializeObject(data);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            HttpResponseMessage receive_message;
            receive_message = await client.PostAsync("CourceDetails", content);
            // Throws on a non-success status code, which lands in the catch below and shows the
            // exception message.
            receive_message.EnsureSuccessStatusCode();

            var result = await receive_message.Content.ReadAsStringAsync();
            // An empty response body skips all handling below.
            if (result != "")
            {
                var res = JsonConvert.DeserializeObject<topic_details_model>(result);

               // A non-empty error field takes priority, and any results in the same reply are not
               // shown.
               if (!string.IsNullOrEmpty(res.error))
                {
                    Loading.IsVisible = false;
                    await DisplayAlert("Alert", res.error, "Close");
                }
                else
                {
             

                    Loading.IsVisible = false;
                    // Results that are null or empty lead to the "No Data Present" alert instead
                    // of being bound.
                    if (res.results != null && res.results.Count() > 0)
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
                // Covers network failures, non-success status codes and malformed JSON alike.
                Loading.IsVisible = false;
                await DisplayAlert("Alert", ex.Message, "Close");
            }
        }

        /// <summary>
        /// Handles the register button: a yes/no confirmation, then the request chain for the
        /// user's type.
        /// </summary>
        private async void register_Clicked(object sender, EventArgs e)
        {
            // Asked before the try block; "Yes" returns true, and "No" falls through both branches
            // without any request.
            bool op = await DisplayAlert("", "Are you sure you want to register to this topic", "Yes", "No");
            try
            {
            if(op == true && type == "Trainee")
            {
                Loading.IsVisible = true;
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.BaseAddress = new Uri(appconstants.baseurl);

                // The trainee registration request, sent with an empty imgata value.
                var data = new topic_regisrtation
                {
                    token = token,
                    type = type,
                    imgata = string.Empty,
                    topic_code= topic_code

                };
                var json = JsonConvert.SerializeObject(data);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                
                HttpResponseMessage receive_message;
                receive_message = await client.PostAsync("Topic_Register", content);
                receive_message.EnsureSuccessStatusCode();

                var result = await receive_message.Content.ReadAsStringAsync();
                if (result != "")
                {
                    // The error field carries any server message, not only failures; below it is
                    // shown as a question and compared with "Session Expired" and "Verified".
                    var res = JsonConvert.DeserializeObject<error_model>(result);

                    // Repeats the outer condition, so it always holds here.
                    if (type == "Trainee")
                    {
                        if (res.error == "Session Expired")
                        {
                            Loading.IsVisible = false;
                            // The saved token is cleared and the main page replaced, which drops
                            // the navigation stack; return stops any further handling.
                            App.Tokendatabasecontroller.truncatetoken();
                            await DisplayAlert("",res.error,"close");
                            Application.Current.MainPage = new main_screen_altevik();
                            return;

                        }
                        else
                        {
                            Loading.IsVisible = false;
                            // The server's message becomes a yes/no question: Yes runs the
                            // "Submit_check" request, No pops this page.
                            bool op1 = await DisplayAlert("", res.error, "Yes", "No");
                            if (op1)
                            {


                                Loading.IsVisible = true;
                                HttpClient client1 = new HttpClient();
                                client1.DefaultRequestHeaders.Accept.Clear();
                                client1.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                                client1.BaseAddress = new Uri(appconstants.baseurl);

                                // Same fields as the first request except that imgata is left
                                // unset.
                                var data_new = new topic_regisrtation
                                {
                                    token = token,

                                    topic_code = topic_code,
                                    type = type

                                };
                                var json_new = JsonConvert.SerializeObject(data_new);

                                var content_new = new StringContent(json_new, Encoding.UTF8, "application/json");

                                HttpResponseMessage receive_message_new;
                                receive_message_new = await client1.PostAsync("Submit_check", content_new);
                                receive_message_new.EnsureSuccessStatusCode();

                               

                                var result_new = await receive_message_new.Content.ReadAsStringAsync();
                                if (result_new != "")
                                {
                                    var res_new = JsonConvert.DeserializeObject<error_model>(result_new);
                                    if(res_new.error == "Session Expired")
                                    {
                                        Loading.IsVisible = false;
                                        App.Tokendatabasecontroller.truncatetoken();
                                        await DisplayAlert("",res_new.error,"close");
                                        Application.Current.MainPage = new main_screen_altevik();
                                    }
                                    else
                                    {
                                        Loading.IsVisible = false;
                                        
                                        // Only the exact text "Verified" opens final_submission,
                                        // passing the topic and session details kept in the
                                        // fields.
                                        if (res_new.error == "Verified")
                                        {
                                            await Navigation.PushAsync(new final_submission(token, type, topic_code, top_name, date, duration, time));
                                            
                                        }
                                        else
                                        {
                                            // Any other message is shown and the user stays on
                                            // this page.
                                            await DisplayAlert("", res_new.error, "Close");
                                            
                                        }

                                    }
                                   
                                }
                            }
                            else
                            {
                                await Navigation.PopAsync();
                            }
                        }
                    }
                    
                }
            }
            else if(op == true && type == "Trainer")
            {
                // The trainer registration request, which also sends the topic name and venue.
                Loading.IsVisible = true;
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.BaseAddress = new Uri(appconstants.baseurl);

                var data = new trainer_intrests_model
                {
                    token = token,
                    type = type,
                    topicname = top_name,
                    venue = venue,
                    topiccode= topic_code
                };
                var json = JsonConvert.SerializeObject(data);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                HttpResponseMessage receive_message;
                receive_message = await client.PostAsync("Trainer_topic_register", content);
                receive_message.EnsureSuccessStatusCode();

                var result = await receive_message.Content.ReadAsStringAsync();
                if (result != "")
                {
                    var res = JsonConvert.DeserializeObject<error_model>(result);
                    // Any reply other than "Session Expired" is treated alike: its message is
                    // shown and the page is popped.
                    if (res.error == "Session Expired")
                    {
                        App.Tokendatabasecontroller.truncatetoken();
                        Loading.IsVisible = false;
                        await DisplayAlert("", res.error, "close");
                        Application.Current.MainPage = new main_screen_altevik();

                    }
                    else
                    {
                        Loading.IsVisible = false;
                        await DisplayAlert("", res.error, "close");
                        await Navigation.PopAsync();
                        
                    }
                }
            }
            }
            catch (Exception ex)
            {
                // Catches failures from every request in both branches, including the nested
                // "Submit_check" call, and shows the exception message.
                Loading.IsVisible = false;
                await DisplayAlert("Alert", ex.Message, "Close");
            }
        }
    }
}
