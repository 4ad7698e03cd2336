using System;
using System.IO;
using Xunit;

namespace altevik.Tests
{
    public class PhoneTests
    {
        [Fact]
        public void The_phone_starts_the_app_on_the_main_screen_and_opens_the_login()
        {
            var output = new StringWriter();
            Console.SetOut(output);
            Console.SetIn(new StringReader("login\nTrainee\n"));
            Assert.Equal(0, Phone.Run());
            var screens = output.ToString().Split("** : Login as [Trainee] [Trainer]");
            Assert.Contains("== main_screen_altevik", screens[0]);
            Assert.Contains("<signup: Sign Up>", screens[0]);
            Assert.Contains("<login: Login>", screens[0]);
            Assert.Contains("== login_page", screens[1]);
            Assert.Contains("[UserNameEntry: ]", screens[1]);
            Assert.Contains("[PasswordEntry: ]", screens[1]);
        }
    }
}
