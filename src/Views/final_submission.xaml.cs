/*
 * Shows a topic's registration details, lets the user attach a payment confirmation image from the
 * gallery, and sends it to the server. The constructor copies its seven strings into fields and
 * writes them into labels once. Picking a photo copies it into the app cache, previews it, reveals
 * the submit button and puts its base64 text into the imgdata control. Submitting first posts
 * token, topic code and type to "Submit_check". Only when that reply's error field reads
 * "Verified" does it post the image text to "Final_Submission"; a "Session Expired" reply from
 * either call truncates the stored token and replaces the main page.
 */
using System;
using altevik.Models;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.IO;
using System.Threading.Tasks;

namespace altevik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class final_submission : ContentPage
    {
        /// <summary>
        /// Set only by the constructor; submit_Clicked and Checking read token, type and topic_code
        /// from here to build request bodies.
        /// </summary>
        string token, type, topic_code,topic_name,date,duration,time, base64imgdata;
        public final_submission(string tok,string type1, string topic,string name, string dat, string durat, string time1)
        {
            InitializeComponent();
            // The loading indicator stays hidden until a request starts.
            Loading.IsVisible = false;
            token = tok;
            type = type1;
            topic_code = topic;
            topic_name = name;
            date = dat;
            duration = durat;
            time = time1;
            // Labels are filled once here, so later changes to the fields are not shown.
            displaydetails();
        }

        private void displaydetails()
        {
            topi_nam.Text = topic_name;
            top_cod.Text = topic_code;
            dat.Text = date;
            tim.Text = time;
            duarte.Text = duration;
        }



        private async void camera_Clicked_1(object sender, EventArgs e)
        {
            // Although the handler is named for the camera, a "Yes" answer opens the gallery
            // picker and "No" does nothing.
            bool answer = await DisplayAlert("Select", "Do you want add payment confirmation image from your gallery", "Yes", "No");

            if (answer)
            {
                // fromgallery is async void, so this handler does not wait for it; picker errors
                // are reported inside fromgallery.
                fromgallery();
            }
        }

        private async void submit_Clicked(object sender, EventArgs e)
        {
            try
            {
                Loading.IsVisible = true;
                // A new client is built per click, and the relative path "Submit_check" is
                // resolved against appconstants.baseurl.
                var httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.BaseAddress = new System.Uri(appconstants.baseurl);

                var data = new topic_regisrtation()
                {

                    token = token,
                    topic_code = topic_code,
                    type=type,
                    
                };

                var json = JsonConvert.SerializeObject(data);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var response = await httpClient.PostAsync("Submit_check", content);
                // A non-success status throws here and ends in the catch block below, which shows
                // the exception message.
                response.EnsureSuccessStatusCode();
                var responsestring = await response.Content.ReadAsStringAsync();

                // The server answers with JSON whose error field carries the status text, not only
                // failures.
                if (responsestring != "")
                {
                    error_model res = JsonConvert.DeserializeObject<error_model>(responsestring);
                    if (res.error == "Session Expired")
                    {
                        Loading.IsVisible = false;
                        App.Tokendatabasecontroller.truncatetoken();
                        await DisplayAlert("", res.error, "close");
                        // Replacing MainPage drops this page and its navigation stack, returning
                        // the user to the start screen.
                        Application.Current.MainPage = new main_screen_altevik();


                    }
                    else
                    {
                        Loading.IsVisible = false;
                        // "Verified" is the only reply that lets the image be sent; any other text
                        // is shown to the user.
                        if (res.error == "Verified")
                        {
                            Loading.IsVisible = true;
                            var httpClient1 = new HttpClient();
                            httpClient1.DefaultRequestHeaders.Accept.Clear();
                            httpClient1.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                            httpClient1.BaseAddress = new System.Uri(appconstants.baseurl);

                            // imgdata.Text holds the base64 string written by LoadPhotoAsync, and
                            // type is fixed to "Trainee" here rather than the type passed to the
                            // constructor.
                            var data1 = new topic_regisrtation()
                            {

                                imgata = imgdata.Text,
                                token = token,
                                type = "Trainee",
                                topic_code= topic_code,

                            };

                            var json1 = JsonConvert.SerializeObject(data1);
                            var content1 = new StringContent(json1, Encoding.UTF8, "application/json");
                            var response1 = await httpClient1.PostAsync("Final_Submission", content1);
                            response1.EnsureSuccessStatusCode();
                            var responsestring1 = await response1.Content.ReadAsStringAsync();

                            if (responsestring1 != "")
                            {
                                Loading.IsVisible = false;
                                error_model res1 = JsonConvert.DeserializeObject<error_model>(responsestring1);
                                if (res1.error == "Session Expired")
                                {
                                    Loading.IsVisible = false;
                                    App.Tokendatabasecontroller.truncatetoken();
                                    await DisplayAlert("", res1.error, "close");
                                    Application.Current.MainPage = new main_screen_altevik();
                                }
                                else
                                {
                                    // Every reply other than "Session Expired", success messages
                                    // included, is shown verbatim.
                                    await DisplayAlert("", res1.error, "Close");
                                }

                            }


                        }
                        else
                        {
                            await DisplayAlert("", res.error, "Close");
                        }
                    }

                    // Hides the indicator after every branch that handled a non-empty first reply.
                    Loading.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // Covers network failures, non-success status codes and JSON parsing errors from
                // both requests.
                Loading.IsVisible = false;
                await DisplayAlert("Alert", ex.Message, "Close");
            }
        }

        /// <summary>
        /// Runs the same "Submit_check" request as the first step of submit_Clicked and returns 1
        /// only for "Verified", and 0 for "Session Expired", any other message or an empty body; it
        /// has no try block, so request errors reach the caller.
        /// </summary>
        private async Task<int> Checking()
        {
            Loading.IsVisible = true;
            var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.BaseAddress = new System.Uri(appconstants.baseurl);

            var data = new topic_regisrtation()
            {

                token = token,
                topic_code = topic_code,
                type=type
            };

            var json = JsonConvert.SerializeObject(data);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            var response = await httpClient.PostAsync("Submit_check", content);
            response.EnsureSuccessStatusCode();
            var responsestring = await response.Content.ReadAsStringAsync();

            if (responsestring != "")
            {
                error_model res = JsonConvert.DeserializeObject<error_model>(responsestring);
                if (res.error == "Session Expired")
                {
                    Loading.IsVisible = false;
                    App.Tokendatabasecontroller.truncatetoken();
                    await DisplayAlert("", res.error, "close");
                    Application.Current.MainPage = new main_screen_altevik();
                    return 0;
                }
                else
                {
                    Loading.IsVisible = false;
                    if (res.error=="Verified")
                    {
                        return 1;
                    }
                    else
                    {
                        await DisplayAlert("", res.error, "Close");
                        return 0;
                    }
                    
                }
            }
            return 0;
        }


        private async void from_camera()
        {
            try
            {
                // A cancelled capture yields null, which LoadPhotoAsync treats as clearing the
                // image text.
                FileResult photo = await MediaPicker.CapturePhotoAsync();

                await LoadPhotoAsync(photo);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Alert", ex.Message, "Close");
            }
        }
        private async void fromgallery()
        {
            try
            {
                FileResult photo = await MediaPicker.PickPhotoAsync();

                await LoadPhotoAsync(photo);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Alert", ex.Message, "Close");
            }
        }



        public object PhotoPath { get; private set; }

        async Task LoadPhotoAsync(FileResult photo)
        {
            // canceled
            imgdata.Text = null;
            // Because imgdata is cleared before this check, a cancelled pick leaves no old base64
            // text to be submitted.
            if (photo == null)
            {
                PhotoPath = null;
                return;
            }
            // save the file into local storage
            var newFile = Path.Combine(FileSystem.CacheDirectory, photo.FileName);
            using (var stream = await photo.OpenReadAsync())
            using (var newStream = File.Create(newFile))
                await stream.CopyToAsync(newStream);

            // The preview shows the cached copy rather than the picker's stream, which is already
            // consumed by the copy.
            paymetn_img.Source = newFile;

            PhotoPath = newFile;
           
            // The submit button is revealed only after a photo has been copied successfully.
            submit.IsVisible = true;

            // The whole file is read into memory; base64 text is about four thirds of the byte
            // count, so a 3 MB image becomes roughly 4 MB of text.
            byte[] imageBytes = System.IO.File.ReadAllBytes(newFile);

            string base64String = Convert.ToBase64String(imageBytes);
            // submit_Clicked reads the image from this control's Text when building the
            // "Final_Submission" body.
            imgdata.Text = base64String;

        }
    }
}
