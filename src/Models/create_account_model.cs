/*
 * Holds the four text fields for creating an account: type, company name, email and password.
 */
namespace altevik.Models
{
    public class create_account_model
    {
        public string type { get; set; }
        public string company_name { get; set; }
        public string email { get; set; }
        public string password { get; set; }
    }
}
