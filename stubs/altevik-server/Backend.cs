// Stand-in for the app's own backend: its accounts, profiles, OTPs, tokens, orders and trainer interests live in
// memory, its topics and their allotments to trainers come from a data file, and each mail it would send is one
// line on its standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace altevik_server
{
    public class Backend
    {
        class Account
        {
            public string Type, Email, Password, Company, Otp, Token;
            public JsonObject Profile = new JsonObject();
            public List<Order> Orders = new List<Order>();
            public List<string> Interests = new List<string>();
        }

        class Order
        {
            public string Code, RegisterDate, Image;
            public bool Confirmed;
        }

        static readonly string[] NewUserFields = { "Firstname", "Lastname", "company", "countrycode", "mobile", "address", "pincode", "country", "terms", "mailupdate", "proof", "imagedata" };
        static readonly string[] ProfileFields = { "website", "address", "pincode", "country", "Businessact", "terms", "mailupdate" };

        readonly List<Account> accounts = new List<Account>();
        readonly List<JsonObject> topics;
        readonly Dictionary<string, string> allotted = new Dictionary<string, string>();

        /// <summary>Topics with every field the app reads; "Trainer" names the trainer a topic is allotted to.</summary>
        public Backend(JsonArray topicsData)
        {
            topics = topicsData.Select(topic => topic.AsObject()).ToList();
            foreach (var topic in topics.Where(topic => topic.ContainsKey("Trainer")))
            {
                allotted[(string)topic["Topic_Code"]] = (string)topic["Trainer"];
                topic.Remove("Trainer");
            }
        }

        static object Say(string message) => new { error = message };

        static List<T> OrNull<T>(IEnumerable<T> items)
        {
            var list = items.ToList();
            return list.Count == 0 ? null : list;
        }

        static void Mail(string email, string text) => Console.WriteLine($"mail to {email}: {text}");

        Account Find(string type, string email) =>
            accounts.FirstOrDefault(account => account.Type == type && string.Equals(account.Email, email, StringComparison.OrdinalIgnoreCase));

        JsonObject Topic(string code) => topics.FirstOrDefault(topic => (string)topic["Topic_Code"] == code);

        object OrderItem(Order order)
        {
            var topic = Topic(order.Code);
            return new
            {
                Topic_name = (string)topic["Topic_Name"], Topic_code = order.Code, Date = (string)topic["Date"], Time = (string)topic["Time"],
                Duration = (string)topic["Duration"], Venue = (string)topic["Venue"], order.RegisterDate,
            };
        }

        static string PaymentState(Order order) =>
            order == null ? "You have not registered to this topic" : order.Confirmed ? "This topic is already paid" : "Verified";

        /// <summary>The answer to one action, or null for an action the backend doesn't have.</summary>
        public object Answer(string action, JsonObject body)
        {
            string Field(string name) => (string)body[name];
            var type = Field("type");
            switch (action)
            {
                case "CreateAccount":
                    if (string.IsNullOrEmpty(Field("email")) || string.IsNullOrEmpty(Field("password"))) return Say("Please give an email and a password");
                    if (Find(type, Field("email")) != null) return Say("This email is already registered");
                    accounts.Add(new Account { Type = type, Email = Field("email"), Password = Field("password"), Company = Field("company_name") });
                    return Say("Registered Successfully");
                case "UpdateProfile" when Field("newuser") == "Yes":
                    var newUser = Find(type, Field("newmail"));
                    if (newUser == null) return Say("No account is registered with this email");
                    foreach (var name in NewUserFields) newUser.Profile[name] = Field(name);
                    return Say("Successfully Updated");
                case "Login":
                    var user = Find(type, Field("email"));
                    if (Field("otp") != null)
                    {
                        if (user?.Otp == null || user.Otp != Field("otp")) return Say("Wrong OTP");
                        user.Otp = null;
                        user.Token = Guid.NewGuid().ToString("N");
                        return new { token = user.Token, email = user.Email, type = user.Type };
                    }
                    if (user == null || user.Password != Field("password")) return Say("Wrong email or password");
                    user.Otp = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
                    Mail(user.Email, "Your OTP is " + user.Otp);
                    return new { email = user.Email, type = user.Type };
                case "ForgotPassword":
                    var forgetful = Find(type, Field("email"));
                    if (forgetful == null) return Say("This email is not registered");
                    forgetful.Password = Convert.ToHexString(RandomNumberGenerator.GetBytes(5)).ToLowerInvariant();
                    Mail(forgetful.Email, "Your new password is " + forgetful.Password);
                    return Say("New Password Is Sent To your Registered MailId");
                case "ClearToken":
                    var leaving = Find(type, Field("email"));
                    if (leaving != null) leaving.Token = null;
                    return Say("Successfully Loged Out");
            }

            var account = accounts.FirstOrDefault(a => a.Token != null && a.Token == Field("token") && a.Type == type);
            if (account == null) return Say("Session Expired");
            var code = Field("topic_code") ?? Field("topiccode") ?? Field("Topic_Code");
            var order = account.Orders.FirstOrDefault(o => o.Code == code);
            switch (action)
            {
                case "UpdateProfile":
                    foreach (var name in ProfileFields) account.Profile[name] = Field(name);
                    return Say("Successfully Updated");
                case "MyDetails":
                    return new
                    {
                        email = account.Email, username = $"{account.Profile["Firstname"]} {account.Profile["Lastname"]}".Trim(),
                        phone = (string)account.Profile["mobile"], company = (string)account.Profile["company"] ?? account.Company,
                    };
                case "Getfulldetails":
                    return new { myprofile = new[] { account.Profile } };
                case "ChangePassword":
                    if (account.Password != Field("Old_pass")) return Say("The old password is wrong");
                    if (string.IsNullOrEmpty(Field("New_pass"))) return Say("Please enter a new password");
                    account.Password = Field("New_pass");
                    return Say("Password Changed Successfully");
                case "GetCources":
                    return new { results = OrNull(topics) };
                case "CourceDetails":
                    return Topic(code) == null ? Say("No such topic") : new { results = new[] { Topic(code) } };
                case "Topic_Register":
                    if (account.Type != "Trainee") return Say("Only a trainee can order a topic");
                    if (Topic(code) == null) return Say("No such topic");
                    if (order != null) return Say("You have already registered to this topic");
                    account.Orders.Add(new Order { Code = code, RegisterDate = DateTime.Today.ToString("yyyy-MM-dd") });
                    return Say("Registered to this topic. Do you want to pay now?");
                case "Submit_check":
                    return Say(PaymentState(order));
                case "Final_Submission":
                    if (PaymentState(order) != "Verified") return Say(PaymentState(order));
                    if (string.IsNullOrEmpty(Field("imgata"))) return Say("Please add the payment confirmation image");
                    order.Image = Field("imgata");
                    order.Confirmed = true;
                    return Say("Payment Submitted Successfully");
                case "Myorders":
                    return new
                    {
                        orders = new
                        {
                            myorders = OrNull(account.Orders.Where(o => !o.Confirmed).Select(OrderItem)),
                            ConfirmOrder = OrNull(account.Orders.Where(o => o.Confirmed).Select(OrderItem)),
                        },
                    };
                case "Cancel":
                    if (order == null || order.Confirmed) return Say("No order of this topic is waiting for payment");
                    account.Orders.Remove(order);
                    return Say("Order Cancelled");
                case "Final_Cancel":
                    if (order == null || !order.Confirmed) return Say("No confirmed order of this topic");
                    account.Orders.Remove(order);
                    return Say("Confirmed Order Cancelled");
                case "Trainer_topic_register":
                    if (account.Type != "Trainer") return Say("Only a trainer can register interest in a topic");
                    if (Topic(code) == null) return Say("No such topic");
                    if (account.Interests.Contains(code)) return Say("You have already registered interest in this topic");
                    account.Interests.Add(code);
                    return Say("Interest Registered Successfully");
                case "Trainer_orders":
                    return new
                    {
                        trainer_orders = OrNull(account.Interests.Select(Topic)),
                        trainer_alloted_topics = OrNull(topics.Where(topic => allotted.TryGetValue((string)topic["Topic_Code"], out var trainer)
                            && string.Equals(trainer, account.Email, StringComparison.OrdinalIgnoreCase))),
                    };
                case "cancel_order_trainer":
                    if (account.Interests.Remove(code)) return Say("Interest Cancelled");
                    if (!allotted.TryGetValue(code, out var allottedTo) || !string.Equals(allottedTo, account.Email, StringComparison.OrdinalIgnoreCase))
                        return Say("This topic is not yours");
                    allotted.Remove(code);
                    return Say("Allotted Topic Cancelled");
            }
            return null;
        }
    }
}
