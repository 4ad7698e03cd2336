/*
 * Drives the app end to end: each test turns a script of console lines into a Session, runs
 * Phone.Run with Console redirected, and checks the printed screens, the page on top and the token
 * store. One Backend fixture serves the whole class: it gives the base URL, takes direct Post
 * calls that set up accounts, tokens and orders without the UI, and returns the mail an address
 * received. Down and Up move appconstants.baseurl to a path that answers 404 and back at the
 * moment a line is read, so a flow is tried failing and then working. Tests run one at a time
 * because Console, appconstants.baseurl and Application.Current are shared by the whole process.
 */
using System;
using System.IO;
using System.Linq;
using altevik.Views;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace altevik.Tests
{
    /// <summary>The app's jobs, each a session typed into the phone stand-in against the backend stand-in.</summary>
    public class AppTests : IClassFixture<Backend>
    {
        /// <summary>
        /// The password Register gives every account and LogIn types unless told otherwise.
        /// </summary>
        const string Password = "password1";
        /// <summary>The alert a page shows when a backend call fails.</summary>
        const string Failed = "** Alert: Response status code does not indicate success: 404 (Not Found).";
        /// <summary>
        /// Shared by all tests, so accounts outlive a test; tests take fresh addresses from
        /// NewEmail to keep apart.
        /// </summary>
        readonly Backend backend;
        /// <summary>
        /// Typed as the answer where the app asks for a photo's path.
        /// </summary>
        readonly string photo = Path.Combine(Path.GetTempPath(), "altevik-photo.jpg");

        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one.
        /// </summary>
        public AppTests(Backend backend)
        {
            this.backend = backend;
            // Resets the base URL, undoing a Down that an earlier test left in place.
            appconstants.baseurl = backend.Home;
            File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3 });
        }

        static string NewEmail() => Guid.NewGuid().ToString("N").Substring(0, 10) + "@altevik.test";

        /// <summary>Runs the phone on these lines (strings, functions of the moment, or arrays of them); returns what it showed.</summary>
        static string Session(params object[] lines)
        {
            var output = new StringWriter();
            // Phone prints every screen and alert to Console, so capturing it gives the test the
            // whole transcript.
            Console.SetOut(output);
            // Arrays such as LogIn's are flattened one level, then every line becomes a
            // Func<string>; a plain string is wrapped in a closure, and a function's value is made
            // only when it is called, not when the script is built.
            Console.SetIn(new Script(lines.SelectMany(line => line is object[] many ? many : new[] { line })
                .Select(line => line as Func<string> ?? (() => (string)line))));
            // Phone.Run returns 1 when an exception escaped the app; the transcript becomes the
            // failure message.
            Assert.True(Phone.Run() == 0, output.ToString());
            return output.ToString();
        }

        /// <summary>The last time the phone showed the page with this title.</summary>
        static string Screen(string output, string title) => output.Substring(output.LastIndexOf("== " + title + "\n"));

        /// <summary>
        /// Assumes a logged-in MainPage that is a MasterDetailPage whose Detail is a
        /// NavigationPage; any other shape throws InvalidCastException.
        /// </summary>
        static Page Detail => ((NavigationPage)((MasterDetailPage)Application.Current.MainPage).Detail).CurrentPage;

        /// <summary>
        /// Taps login on the main screen, picks the type, fills both entries and taps login, which
        /// has the backend mail an OTP; the OTP line is a function so the code is fetched only
        /// after that mail, and "Login" then taps the OTP page's button.
        /// </summary>
        object[] LogIn(string type, string email, string password = Password) =>
            new object[] { "login", type, "UserNameEntry=" + email, "PasswordEntry=" + password, "login", Otp(email), "Login" };

        /// <summary>
        /// backend.Mail is called when the line is read, so it sees the mail the preceding login
        /// tap caused.
        /// </summary>
        Func<string> Otp(string email) => () => "OTPEntry=" + backend.Mail(email);

        /// <summary>This line typed while every backend call fails, or once they work again.</summary>
        Func<string> Down(string line) => () => { appconstants.baseurl = backend.Home.Replace("/Home/", "/Down/"); return line; };
        /// <summary>
        /// Down and Up both change the URL as their line is read, so the change governs the action
        /// that very line triggers and every line after it.
        /// </summary>
        Func<string> Up(string line) => () => { appconstants.baseurl = backend.Home; return line; };

        /// <summary>
        /// Counts non-overlapping occurrences: splitting "a X b X" on "X" gives three parts, so 2.
        /// </summary>
        static int Count(string output, string text) => output.Split(text).Length - 1;

        /// <summary>
        /// Creates the account and its new-user profile by direct posts, so tests that start logged
        /// in skip the sign-up screens; the names Asha Rao are what profile screens later show.
        /// </summary>
        string Register(string type, string email = null)
        {
            // A given address is kept, as for the trainer whose allotted topics are looked up by a
            // fixed address.
            email ??= NewEmail();
            backend.Post("CreateAccount", new { type, email, password = Password });
            backend.Post("UpdateProfile", new
            {
                newuser = "Yes", newmail = email, type, Firstname = "Asha", Lastname = "Rao", company = "Acme", countrycode = "91",
                mobile = "9876543210", address = "1 MG Road", pincode = "560001", country = "India", terms = "Yes", proof = "PAN", imagedata = "aWQ=",
            });
            return email;
        }

        /// <summary>
        /// A password login has the backend mail an OTP; the second login sends that OTP.
        /// </summary>
        string Token(string type, string email)
        {
            backend.Post("Login", new { type, email, password = Password });
            // The token field of the OTP login's answer.
            return (string)backend.Post("Login", new { type, email, otp = backend.Mail(email) })["token"];
        }

        /// <summary>Orders topics for a trainee, confirming the ones given as paid.</summary>
        void Order(string email, string[] waiting, string[] paid)
        {
            // Every topic, paid or not, is registered in this first loop, before any
            // Final_Submission in the second.
            var token = Token("Trainee", email);
            foreach (var topic_code in waiting.Concat(paid))
                backend.Post("Topic_Register", new { token, type = "Trainee", topic_code, imgata = "" });
            // Paid topics are submitted with a non-empty image so they end up confirmed.
            foreach (var topic_code in paid)
                backend.Post("Final_Submission", new { token, type = "Trainee", topic_code, imgata = "cGFpZA==" });
        }

        [Fact]
        public void The_phone_starts_the_app_on_the_main_screen_and_opens_the_login()
        {
            // The type-choice alert divides the transcript: before it the main screen, after it
            // the login page.
            var screens = Session("login", "Trainee").Split("** : Login as [Trainee] [Trainer]");
            Assert.Contains("== main_screen_altevik", screens[0]);
            Assert.Contains("<signup: Sign Up>", screens[0]);
            Assert.Contains("<login: Login>", screens[0]);
            Assert.Contains("== login_page", screens[1]);
            Assert.Contains("[UserNameEntry: ]", screens[1]);
            Assert.Contains("[PasswordEntry: ]", screens[1]);
        }

        [Fact]
        public void Sign_up_pages_check_their_fields_before_the_backend()
        {
            // Empty fields are refused on the page, which stays on top.
            Assert.Contains("** Alert: Please enter all the fields", Session("signup", "Trainee", "signup"));
            Assert.IsType<trainee_signup_altevik>(Application.Current.TopPage);
            // The trainer page's sign-up button is signup23; first the passwords differ, then they
            // match but have five characters.
            var output = Session("signup", "Trainer", "UserNameEntry=" + NewEmail(), "PasswordEntry=password1", "confirmPasswordEntry=password2", "signup23",
                "PasswordEntry=short", "confirmPasswordEntry=short", "signup23");
            Assert.Contains("** Alert: Passwords are not same", output);
            Assert.Contains("** Alert: Passwords must be 8 characters", output);
            Assert.Contains("** Alert: Please enter all the fields", Session("login", "Trainer", "UserNameEntry=" + NewEmail(), "login"));
            Assert.IsType<login_page>(Application.Current.TopPage);
        }

        [Fact]
        public void A_trainee_signs_up_as_an_individual_or_a_corporate()
        {
            // The first tap meets the failing path, the second the working one.
            var individual = Session("signup", "Trainee", "type_picker=Individual", "UserNameEntry=" + NewEmail(),
                "PasswordEntry=" + Password, "confirmPasswordEntry=" + Password, Down("signup"), Up("signup"));
            Assert.Contains(Failed, individual);
            Assert.Contains("** Success: Registered Successfully", individual);
            Assert.IsType<save_profile_newuser>(Application.Current.TopPage);
            var corporate = Session("signup", "Trainee", "type_picker=Corparate", "company=Acme", "UserNameEntry=" + NewEmail(),
                "PasswordEntry=" + Password, "confirmPasswordEntry=" + Password, "signup");
            Assert.Contains("[company: Acme]", corporate);
            Assert.Contains("** Success: Registered Successfully", corporate);
            Assert.IsType<save_profile_newuser>(Application.Current.TopPage);
        }

        [Fact]
        public void A_trainer_signs_up()
        {
            var output = Session("signup", "Trainer", "UserNameEntry=" + NewEmail(), "PasswordEntry=" + Password, "confirmPasswordEntry=" + Password,
                Down("signup23"), Up("signup23"));
            Assert.Contains(Failed, output);
            Assert.Contains("** Success: Registered Successfully", output);
            Assert.IsType<save_profile_newuser>(Application.Current.TopPage);
        }

        [Fact]
        public void A_new_user_saves_a_profile_with_an_id_photo()
        {
            var email = NewEmail();
            // Four save_prof taps: without terms, then with empty fields, then without an ID, then
            // complete, which returns to the login page.
            var output = Session("signup", "Trainer", "UserNameEntry=" + email, "PasswordEntry=" + Password, "confirmPasswordEntry=" + Password, "signup23",
                "save_prof", "tc2", "save_prof",
                "fname=Ravi", "lname=Kumar", "org=Acme", "c_code=91", "mobile=9876543210", "addres=1 MG Road", "pincod=560001", "country=India",
                "save_prof", "id_picker=PAN", "Attach ID", photo, "save_prof");
            Assert.Contains("** Alert: Please accept terms and conditions", output);
            Assert.Contains("** Alert: Please enter all the fields", output);
            Assert.Contains("** Alert: Please attach your id", output);
            Assert.Contains("** Success: Successfully Updated", output);
            Assert.IsType<login_page>(Application.Current.TopPage);
            // The saved names reach the backend, which joins them as Ravi Kumar.
            Assert.Equal("Ravi Kumar", (string)backend.Post("MyDetails", new { token = Token("Trainer", email), type = "Trainer" })["username"]);
        }

        [Fact]
        public void Trainees_and_trainers_log_in_with_a_mailed_otp_to_their_home()
        {
            var trainee = Register("Trainee");
            // "== Topics" is the trainee's home after the OTP.
            Assert.Contains("== Topics", Session(LogIn("Trainee", trainee)));
            Assert.IsType<trainee_masterpage>(Application.Current.MainPage);
            // The token store holds the email of the account that just logged in.
            Assert.Equal(trainee, App.Tokendatabasecontroller.gettoken().email);
            var trainer = Register("Trainer");
            var output = Session(LogIn("Trainer", trainer));
            Assert.Contains("Title: Alloted Topics", output);
            Assert.IsType<trainer_mainpage>(Detail);
            Assert.Equal("Trainer", App.Tokendatabasecontroller.gettoken().type);
        }

        [Fact]
        public void A_second_login_replaces_the_token_kept_from_the_last()
        {
            // The same account logs in twice through the UI.
            var email = Register("Trainee");
            Session(LogIn("Trainee", email));
            var first = App.Tokendatabasecontroller.gettoken().token;
            Session(LogIn("Trainee", email));
            Assert.IsType<trainee_masterpage>(Application.Current.MainPage);
            // The second login stored a new token in place of the first.
            Assert.NotEqual(first, App.Tokendatabasecontroller.gettoken().token);
        }

        [Fact]
        public void Login_shows_the_backends_refusals()
        {
            var email = Register("Trainee");
            // A wrong password is refused, the right one meets the failing path, succeeds once the
            // path is restored, and then the typed OTP 000000 is refused, leaving the OTP page on
            // top.
            var output = Session("login", "Trainee", "UserNameEntry=" + email, "PasswordEntry=wrong-password", "login",
                "PasswordEntry=" + Password, Down("login"), Up("login"), "OTPEntry=000000", "Login");
            Assert.Contains("** Alert: Wrong email or password", output);
            Assert.Contains(Failed, output);
            Assert.Contains("** Alert: Wrong OTP", output);
            Assert.IsType<otp_page>(Application.Current.TopPage);
        }

        [Fact]
        public void A_forgotten_password_is_replaced_by_a_mailed_one()
        {
            var email = Register("Trainee");
            // The forgot-password request fails once and then succeeds; the login that follows
            // types the mailed password, read only when that line is reached.
            var output = Session("login", "Trainee", "Forgot Password", "UserNameEntry=" + email, Down("forgotpass"), Up("forgotpass"),
                "UserNameEntry=" + email, (Func<string>)(() => "PasswordEntry=" + backend.Mail(email)), "login", Otp(email), "Login");
            Assert.Contains(Failed, output);
            Assert.Contains("New Password Is Sent To your Registered MailId", output);
            Assert.IsType<trainee_masterpage>(Application.Current.MainPage);
        }

        [Fact]
        public void A_trainee_registers_to_a_topic_and_pays()
        {
            var output = Session(LogIn("Trainee", Register("Trainee")), Down("topiclist refresh"), Up("topiclist 1"), "Yes",
                Down("register"), "Yes", Up("register"), "Yes", "Yes", "camera", "Yes", photo, "submit", "menus 3");
            // The test expects one Failed alert from each Down stretch: the topic list refresh and
            // the register tap.
            Assert.Equal(2, Count(output, Failed));
            Assert.Contains("Topic_Heading: Plan, run and close a project", Screen(output, "Registration"));
            Assert.Contains("Date\n   2027-01-18\n", Screen(output, "final_submission"));
            Assert.Contains("Duriation\n   3 days\n", Screen(output, "final_submission"));
            Assert.Contains("Payment Submitted Successfully", output);
            Assert.Contains("Topic_code: PM101", Screen(output, "Confirmed Orders"));
        }

        [Fact]
        public void A_trainee_cancels_one_order_and_goes_to_payment_for_another()
        {
            var email = Register("Trainee");
            Order(email, new[] { "PM101", "BW201" }, new string[0]);
            // PM101 is item 1 of the registered list; once it is cancelled, BW201 moves to item 1,
            // which is why item 1 is picked again before Go to Payment.
            var output = Session(LogIn("Trainee", email), "menus 2", Down("topiclist1 refresh"), "topiclist1 1", "Go to Payment",
                "topiclist1 2", "Cancel", "Yes", Up("topiclist1 1"), "Cancel", "Yes", "topiclist1 1", "Go to Payment");
            // The Down stretch from the first refresh until Up covers three backend calls, each
            // showing Failed.
            Assert.Equal(3, Count(output, Failed));
            Assert.Contains("** : Order Cancelled", output);
            Assert.DoesNotContain("PM101", Screen(output, "Registered Topics"));
            Assert.IsType<final_submission>(Detail);
            Assert.Contains("BW201", Screen(output, "final_submission"));
        }

        [Fact]
        public void A_trainee_cancels_a_confirmed_order()
        {
            var email = Register("Trainee");
            Order(email, new[] { "CS401" }, new[] { "PM101" });
            // Only PM101 is confirmed, so the confirmed list holds one item; CS401 waits unpaid
            // and is absent.
            var output = Session(LogIn("Trainee", email), "menus 3", Down("topiclist2 refresh"), "topiclist2 1", "Yes",
                Up("topiclist2 refresh"), "topiclist2 1", "Yes");
            Assert.Equal(2, Count(output, Failed));
            Assert.Contains("Topic_code: PM101", output);
            Assert.Contains("** : Confirmed Order Cancelled", output);
            // After the one confirmed order is cancelled the list is empty, so the last thing
            // shown before the final home screen is the No Data Present alert.
            Assert.EndsWith("** Alert: No Data Present [Close]\n", output.Substring(0, output.LastIndexOf("== trainee_masterpage")));
        }

        [Fact]
        public void Users_see_and_update_their_profile_and_change_their_password()
        {
            var trainee = Register("Trainee");
            // Logging in again with password2 after the logout shows the change of password took
            // effect.
            var output = Session(LogIn("Trainee", trainee), "menus 4", "update", "website=altevik.example", Down("btn_update"), Up("btn_update"),
                "changepass", "old_pass=" + Password, "new_pass=password2", "Changepasswordapi", "menus 5", "Yes",
                "UserNameEntry=" + trainee, "PasswordEntry=password2", "login", Otp(trainee), "Login");
            Assert.Contains("Asha Rao", output);
            Assert.Contains("[address: 1 MG Road]", output);
            Assert.Contains(Failed, output);
            Assert.Contains("** : Successfully Updated", output);
            Assert.Contains("** : Password Changed Successfully", output);
            Assert.IsType<trainee_masterpage>(Application.Current.MainPage);
            var trainer = Register("Trainer");
            // The trainer's profile, menu item 4, shows the account's email.
            Assert.Contains(trainer, Screen(Session(LogIn("Trainer", trainer), "menus_trainner 4"), "My Profile"));
        }

        [Fact]
        public void A_trainer_registers_interest_in_a_topic_and_cancels_it()
        {
            var email = Register("Trainer");
            // Three Failed alerts are expected: the first topic refresh, then the interest list's
            // refresh and the cancel tapped while still down.
            var output = Session(LogIn("Trainer", email), Down("topiclist5 refresh"), Up("topiclist5 1"), "Yes", "register", "Yes", "menus_trainner 2",
                Down("topiclist8 refresh"), "topiclist8 1", "Yes", Up("topiclist8 refresh"), "topiclist8 1", "Yes");
            Assert.Equal(3, Count(output, Failed));
            Assert.Contains("Interest Registered Successfully", output);
            Assert.Contains("Topic_Code: PM101", Screen(output, "intrested_topics_trainer"));
            Assert.Contains("** : Interest Cancelled", output);
            Assert.Contains("** Alert: No Data Present", output);
        }

        [Fact]
        public void A_trainer_sees_and_cancels_allotted_topics()
        {
            // A fixed address, because the test expects BW201 and DA301 already allotted to this
            // account without any step of its own.
            var email = Register("Trainer", "trainer@altevik.example");
            var output = Session(LogIn("Trainer", email), "menus_trainner 3", Down("topiclist10 refresh"), Up("topiclist10 1"), "Yes", "topiclist10 refresh");
            Assert.Contains(Failed, output);
            Assert.Contains("Topic_Code: BW201", output);
            Assert.Contains("** : Allotted Topic Cancelled", output);
            var refreshed = Screen(output, "alloted_courses_trainer");
            Assert.DoesNotContain("BW201", refreshed);
            Assert.Contains("Topic_Code: DA301", refreshed);
        }

        [Fact]
        public void Both_menus_log_out_to_the_login_page()
        {
            // The same flow for both menus, each with a freshly registered account.
            foreach (var (type, menu) in new[] { ("Trainee", "menus 5"), ("Trainer", "menus_trainner 5") })
            {
                Session(LogIn(type, Register(type)), menu, "Yes");
                Assert.IsType<login_page>(Application.Current.TopPage);
                // Logging out empties the token store as well as returning to the login page.
                Assert.Null(App.Tokendatabasecontroller.gettoken());
            }
        }

        [Fact]
        public void An_ended_session_goes_back_to_the_main_screen()
        {
            var email = Register("Trainee");
            // The backend drops the token only when this line is read, after the login finished,
            // so the refresh that follows meets Session Expired.
            var output = Session(LogIn("Trainee", email), () =>
            {
                backend.Post("ClearToken", new { email, type = "Trainee" });
                return "topiclist refresh";
            });
            Assert.Contains("** Alert: Session Expired", output);
            Assert.IsType<main_screen_altevik>(Application.Current.TopPage);
            Assert.Null(App.Tokendatabasecontroller.gettoken());
        }
    }
}
