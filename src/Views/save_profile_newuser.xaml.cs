/*
 * Collects a new user's profile details and an ID-proof image, then posts them as JSON to the
 * UpdateProfile endpoint. The constructor stores the email and type it receives. The upload button
 * picks a gallery photo, which LoadPhotoAsync copies into the cache directory and exposes through
 * the filename and imgdata fields. The save handler checks the terms box, the required fields and
 * the attached ID before sending. On the exact reply "Successfully Updated" it opens the login
 * page modally with the same type.
 */
using altevik.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace altevik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class save_profile_newuser : ContentPage
    {
        /// <summary>
        /// The save handler sends mail and type unchanged as newmail and type, and also passes type
        /// on to the login page.
        /// </summary>
        string mail;
        string type;
        public save_profile_newuser(string email , string type1)
        {
            InitializeComponent();
            // The indicator starts hidden; the save handler shows it while validating and posting.
            Loading.IsVisible = false;
            mail = email;
            type = type1;
        }
        private async void from_camera()
        {
            try
            {
                var photo = await Xamarin.Essentials.MediaPicker.CapturePhotoAsync();
                await LoadPhotoAsync(photo);
            }
            catch (Exception ex)
            {
                // The user canceled or something went wrong
                await DisplayAlert("Alert", ex.Message, "Close");
            }
        }
        /// <summary>
        /// Button_Clicked calls this without awaiting it, so the click handler returns before the
        /// picker closes; the photo reaches imgdata only after LoadPhotoAsync completes.
        /// </summary>
        private async void fromgallery()
        {
            try
            {
                var photo = await Xamarin.Essentials.MediaPicker.PickPhotoAsync();
                await LoadPhotoAsync(photo);
            }
            catch (Exception ex)
            {
                // The user canceled or something went wrong
                await DisplayAlert("Alert", ex.Message, "Close");
            }
        }
        public object PhotoPath { get; private set; }
        async Task LoadPhotoAsync(FileResult photo)
        {
            // A null result clears only PhotoPath and leaves filename and imgdata as they were, so
            // an earlier attachment still passes the save check.
            if (photo == null)
            {
                PhotoPath = null;
                return;
            }
            // Save the file into local storage

            var newFile = System.IO.Path.Combine(Xamarin.Essentials.FileSystem.CacheDirectory, photo.FileName);

            // The cached copy is named after the picked file, and File.Create truncates an
            // existing file, so picking another file with the same name replaces the earlier copy;
            // both streams are closed before the file is read back.
            using (var stream = await photo.OpenReadAsync())
            using (var newStream = System.IO.File.Create(newFile))
                await stream.CopyToAsync(newStream);

            PhotoPath = newFile;

            filename.Text = photo.FileName;
            // Base64 grows the data by a third (every 3 bytes become 4 characters); this text is
            // what the save handler checks and sends as imagedata.
            imgdata.Text = Convert.ToBase64String(System.IO.File.ReadAllBytes(newFile));
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            await DisplayAlert("", "Upload your id proof", "Ok");
            fromgallery();
        }

        private async void save_prof_Clicked(object sender, EventArgs e)
        {
            try
            {
                // t_c must become "Yes" or the method returns; n_l stays null when the mail box is
                // unchecked, so mailupdate is serialized as null.
                string t_c = null;
                string n_l = null;
                if(tc2.IsChecked == true)
                {
                    t_c = "Yes";
                }
                else
                {
                    await DisplayAlert("Alert", "Please accept terms and conditions", "Close");
                    return;
                }
                if (mailsub2.IsChecked == true)
                {
                    n_l = "Yes";
                }
                Loading.IsVisible = true;
                // All eight fields must be non-empty; a value of only spaces still passes this
                // check.
                if (string.IsNullOrEmpty(fname.Text) || string.IsNullOrEmpty(lname.Text) || string.IsNullOrEmpty(org.Text) || string.IsNullOrEmpty(c_code.Text) || string.IsNullOrEmpty(mobile.Text) || string.IsNullOrEmpty(addres.Text) || string.IsNullOrEmpty(pincod.Text) || string.IsNullOrEmpty(country.Text))
                {
                    Loading.IsVisible = false;
                    await DisplayAlert("Alert", "Please enter all the fields", "Close");
                    return;
                }
                // Both a loaded image and a proof type chosen in id_picker are required.
                if (string.IsNullOrEmpty(imgdata.Text) || id_picker.SelectedItem == null)
                {
                    Loading.IsVisible = false;
                    await DisplayAlert("Alert", "Please attach your id", "Close");
                    return;
                }
                Loading.IsVisible = true;
                // The relative path "UpdateProfile" is resolved against the base address taken
                // from appconstants.baseurl.
                HttpClient client = new HttpClient();

                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                client.BaseAddress = new Uri(appconstants.baseurl);

                var content = new StringContent(JsonConvert.SerializeObject(new new_user_save_profile_altevik
                {
                    terms = t_c,
                    mailupdate = n_l,
                    newmail = mail,
                    type = type,
                    proof = id_picker.SelectedItem.ToString(),
                    newuser = "Yes",
                    Firstname = fname.Text,
                    Lastname = lname.Text,
                    company = org.Text,
                    countrycode = c_code.Text,
                    mobile = mobile.Text,
                    imagedata = imgdata.Text,
                    address = addres.Text,
                    pincode = pincod.Text,
                    country = country.Text,

                }),
                                        System.Text.Encoding.UTF8,
                                                "application/json");


                var response = await client.PostAsync("UpdateProfile", content);
                // A non-success status throws here, and the catch block hides the indicator and
                // shows the exception message.
                response.EnsureSuccessStatusCode();
                string mycontent = await response.Content.ReadAsStringAsync();

                if (mycontent != "")
                {
                    Loading.IsVisible = false;
                    // The reply's error field carries both success and failure text; only the
                    // exact string "Successfully Updated" counts as success.
                    var res = JsonConvert.DeserializeObject<error_model>(mycontent);
                    if (res.error == "Successfully Updated")
                    {
                        await DisplayAlert("Success", res.error, "Login");
                        await Navigation.PushModalAsync(new login_page(type));
                    }
                    else
                    {
                        await DisplayAlert("Failed", res.error, "Try again");
                    }
                }
            }
            catch (Exception ex)
            {
                Loading.IsVisible = false;
                await DisplayAlert("Alert", ex.Message, "Try again");

            }
            
        }
    }
}
