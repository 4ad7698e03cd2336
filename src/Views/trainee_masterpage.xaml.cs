/*
 * Hosts the trainee's side-menu shell. The constructor stores the session token, account type and
 * email, fills the menu with five titled items and opens the home page as the detail pane. A menu
 * selection is matched on its Title text; each page choice replaces Detail with a new
 * NavigationPage built from the stored token and type, then closes the drawer. Any other title
 * logs out: after a confirmation it posts the email and type to ClearToken, and only when the
 * reply carries the expected message does it clear the local token and switch the app to the login
 * page.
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
    [System.Obsolete]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class trainee_masterpage : MasterDetailPage
    {
        public List<MasterPageItem> menuList { get; set; }
        /// <summary>
        /// Kept so the selection handler can pass the token and type to each new page and send the
        /// email and type when logging out.
        /// </summary>
        public string tok, type, mail;
        public trainee_masterpage(string token, string type1, string email)
        {
            InitializeComponent();
            mail = email;
            type = type1;
            tok = token;
            menuList = new List<MasterPageItem>();
            var page1 = new MasterPageItem() { Title = "Home", Icon = "home.png", TargetType = typeof(trainee_mainpage) };
            var page2 = new MasterPageItem() { Title = "Orders", Icon = "cart.png", TargetType = typeof(trainee_orders) };
            // This item and Log Out have no TargetType; the handler picks pages by Title, so these
            // titles and the strings in menus_ItemSelected must change together.
            var page3 = new MasterPageItem() { Title = "Confirmed Order", Icon = "confirm.png" };
            var page4 = new MasterPageItem() { Title = "My Profile", Icon = "profile.png" , TargetType = typeof(myprofile_view) };
            var page5 = new MasterPageItem() { Title = "Log Out", Icon = "logut.png" };
            menuList.Add(page1);
            menuList.Add(page2);
            menuList.Add(page3);
            menuList.Add(page4);
            menuList.Add(page5);
            menus.ItemsSource = menuList;


            Detail = new NavigationPage(new trainee_mainpage(token, type1)) { BarBackgroundColor = Color.FromHex("#4252af") }; // start page
        }

        private async void menus_ItemSelected(object sender, SelectedItemChangedEventArgs e) // side menu click event
        {
            var item = (MasterPageItem)e.SelectedItem;
            // Each branch builds a new page, so returning to a menu entry does not keep the
            // earlier page's state or navigation stack.
            if (item.Title == "Home")
            {
                Detail = new NavigationPage(new trainee_mainpage(tok, type)) { BarBackgroundColor = Color.FromHex("#4252af") };
                IsPresented = false;
            }
            else if (item.Title == "Orders")
            {
                Detail = new NavigationPage(new trainee_orders(tok, type)) { BarBackgroundColor = Color.FromHex("#4252af") };
                IsPresented = false;
            }
            else if (item.Title == "Confirmed Order")
            {
                Detail = new NavigationPage(new confirmed_orders(tok, type)) { BarBackgroundColor = Color.FromHex("#4252af") };
                IsPresented = false;
            }
            else if (item.Title == "My Profile")
            {
                Detail = new NavigationPage(new myprofile_view(tok, type)) { BarBackgroundColor = Color.FromHex("#4252af") };
                IsPresented = false;
            }
            else
            {
                // Reached by Log Out and by any title not matched above; answering No leaves
                // everything unchanged.
                if (await DisplayAlert("Alert", "Are you sure you to logout", "Yes", "No"))
                {
                    HttpClient client = new HttpClient();
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.BaseAddress = new Uri(appconstants.baseurl);
                    var postData = new login_model
                    {
                        email = mail,
                        type = type
                    };
                    var content = new StringContent(JsonConvert.SerializeObject(postData), Encoding.UTF8, "application/json");
                    try
                    {
                        HttpResponseMessage response = await client.PostAsync("ClearToken", content);
                        // A non-success status throws here, and the catch below shows the
                        // exception message.
                        response.EnsureSuccessStatusCode();
                        var responseString = await response.Content.ReadAsStringAsync();
                        // An empty body ends the handler with no message, and the user stays
                        // logged in.
                        if (responseString != "")
                        {
                            var Content = JsonConvert.DeserializeObject<login_model>(responseString);
                            // Success is read from the reply's error field; any other text leaves
                            // the stored token and the current page in place.
                            if (Content.error == "Successfully Loged Out")
                            {
                                // The local token is removed first, then the login page replaces
                                // the whole shell, so the menu can no longer be reached.
                                App.Tokendatabasecontroller.truncatetoken();
                                Application.Current.MainPage = new login_page(type);
                            }
                        }

                    }
                    catch (Exception e1)
                    {
                        await DisplayAlert("Alert", e1.Message, "Close");
                    }
                }
            }
        }
    }
}
