/*
 * Builds the trainer's side-menu shell. The constructor fills a five-entry menu, binds it to the
 * menus_trainner list and opens the trainer home page as the detail. Picking an entry matches its
 * Title string and puts a new NavigationPage for that page in the detail, passing the stored token
 * and type, then closes the menu. Any title not matched, which in the built list is only "Log
 * Out", asks for confirmation and posts the email and type to ClearToken. On the expected reply it
 * clears the stored token and swaps the app's main page for the login page.
 */
using altevik.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace altevik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Obsolete]
    public partial class trainer_masterpage : MasterDetailPage
    {
        public List<MasterPageItem> menuList { get; set; }
        /// <summary>
        /// Token, email and type are kept from the constructor for pages built on later selections;
        /// the email is used only at logout.
        /// </summary>
        string tok;
        string mail;
        string type;
        public trainer_masterpage(string email, string type1, string token)
        {
            InitializeComponent();
            mail = email;
            type = type1;
            tok = token;
            menuList = new List<MasterPageItem>();
            menuList.Add(new MasterPageItem { Title = "Home", Icon = "home.png", TargetType = typeof(trainer_mainpage) });
            menuList.Add(new MasterPageItem { Title = "Intrested", Icon = "cart.png", TargetType = typeof(intrested_topics_trainer) });
            menuList.Add(new MasterPageItem { Title = "Alloted Topics", Icon = "confirm.png", TargetType = typeof(alloted_courses_trainer) });
            menuList.Add(new MasterPageItem { Title = "My Profile", Icon = "profile.png", TargetType = typeof(myprofile_view) });
            // Has no TargetType: the handler reaches logout through its final else branch.
            menuList.Add(new MasterPageItem { Title = "Log Out", Icon = "logut.png" });
            menus_trainner.ItemsSource = menuList;
            Detail = new NavigationPage(new trainer_mainpage(token, type1))
            {
                BarBackgroundColor = Xamarin.Forms.Color.FromHex("#4252af")
            };
        }

        async void menus_trainner_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Dispatch is by exact Title text, not TargetType, so renaming a title in the
            // constructor without changing it here sends that entry into the logout branch.
            var menu = (MasterPageItem)e.SelectedItem;
            if (menu.Title == "Home")
            {
                Detail = new NavigationPage(new trainer_mainpage(tok, type))
                {
                    BarBackgroundColor = Xamarin.Forms.Color.FromHex("#4252af")
                };
                // Hides the menu pane so the new detail page is visible.
                IsPresented = false;
            }
            else if (menu.Title == "Intrested")
            {
                Detail = new NavigationPage(new intrested_topics_trainer(tok, type))
                {
                    BarBackgroundColor = Xamarin.Forms.Color.FromHex("#4252af")
                };
                IsPresented = false;
            }
            else if (menu.Title == "Alloted Topics")
            {
                Detail = new NavigationPage(new alloted_courses_trainer(tok, type))
                {
                    BarBackgroundColor = Xamarin.Forms.Color.FromHex("#4252af")
                };
                IsPresented = false;
            }
            else if (menu.Title == "My Profile")
            {
                Detail = new NavigationPage(new myprofile_view(tok, type))
                {
                    BarBackgroundColor = Xamarin.Forms.Color.FromHex("#4252af")
                };
                IsPresented = false;
            }
            else
            {
                // DisplayAlert returns true only when "Yes" is tapped.
                var answer = await DisplayAlert("Alert", "Are you sure you want to logout", "Yes", "No");
                if (answer)
                {

                    HttpClient httpClient = new HttpClient();
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    httpClient.BaseAddress = new Uri(appconstants.baseurl);

                    // The request body is a login_model with only email and type set, serialized
                    // to JSON.
                    StringContent content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new login_model()
                    {
                        email = mail,
                        type = type
                    }), Encoding.UTF8, "application/json");
                    try
                    {
                        var response = await httpClient.PostAsync("ClearToken", content);
                        // Throws on a non-success status, which lands in the catch below.
                        response.EnsureSuccessStatusCode();
                        var resultJSONString = await response.Content.ReadAsStringAsync();
                        if (resultJSONString != "")
                        {
                            login_model obj = Newtonsoft.Json.JsonConvert.DeserializeObject<login_model>(resultJSONString);
                            // Logout completes only when the error field holds exactly this text;
                            // any other reply leaves the user on this page with no message.
                            if (obj.error == "Successfully Loged Out")
                            {
                                // The stored token is cleared before the login page replaces this
                                // shell.
                                App.Tokendatabasecontroller.truncatetoken();
                                Application.Current.MainPage = new login_page(type);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Network, status and JSON failures are all shown in one alert with the
                        // exception text.
                        await DisplayAlert("Alert", ex.Message, "Close");
                    }
                }

            }

        }


    }

}
