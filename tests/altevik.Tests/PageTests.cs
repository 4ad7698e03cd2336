using System;
using System.IO;
using System.Reflection;
using altevik;
using altevik.Views;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace altevik.Tests
{
    /// <summary>The pages' own checks, before anything reaches the backend.</summary>
    public class PageTests
    {
        static PageTests() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "altevik-tests"));

        // One action on the stand-in's main thread, its alerts answered by the lines given; returns what it printed.
        static string Run(string answers, Action action)
        {
            var output = new StringWriter();
            Console.SetOut(output);
            Console.SetIn(new StringReader(answers));
            UiThread.Run(action);
            return output.ToString();
        }

        static void Tap(Page page, string button) =>
            ((Button)page.GetType().GetField(button, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page)).SendClicked();

        static void Type(Page page, string entry, string text) =>
            ((Entry)page.GetType().GetField(entry, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page)).Text = text;

        static App Start()
        {
            App app = null;
            Run("", () => app = new App());
            return app;
        }

        [Fact]
        public void Trainee_sign_up_from_the_main_screen_refuses_empty_fields()
        {
            var app = Start();
            Assert.IsType<main_screen_altevik>(app.TopPage);
            Run("Trainee\n", () => Tap(app.TopPage, "signup"));
            var signup = Assert.IsType<trainer_signup_altevik>(app.TopPage);
            Assert.Contains("Please enter all the fields", Run("", () => Tap(signup, "signup")));
        }

        [Fact]
        public void Trainer_sign_up_checks_the_passwords()
        {
            var app = Start();
            Run("Trainer\n", () => Tap(app.TopPage, "signup"));
            var signup = Assert.IsType<trainer_acc_create_page>(app.TopPage);
            Type(signup, "UserNameEntry", "trainer@example.com");
            Type(signup, "PasswordEntry", "password1");
            Type(signup, "confirmPasswordEntry", "password2");
            Assert.Contains("Passwords are not same", Run("", () => Tap(signup, "signup23")));
            Type(signup, "PasswordEntry", "short");
            Type(signup, "confirmPasswordEntry", "short");
            Assert.Contains("Passwords must be 8 characters", Run("", () => Tap(signup, "signup23")));
        }

        [Fact]
        public void Login_refuses_an_empty_password()
        {
            var app = Start();
            Run("Trainer\n", () => Tap(app.TopPage, "login"));
            var login = Assert.IsType<login_page>(app.TopPage);
            Type(login, "UserNameEntry", "trainer@example.com");
            Assert.Contains("Please enter all the fields", Run("", () => Tap(login, "login")));
        }
    }
}
