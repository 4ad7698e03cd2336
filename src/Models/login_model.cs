/*
 * Holds login fields: email, password, type, otp, token, company and error text.
 */
namespace altevik.Models
{
    /// <summary>
    /// Declared without an access modifier, so it is internal and visible only within this
    /// assembly.
    /// </summary>
    class login_model
    {
        public string email { get; set; }
        public string password { get; set; }
        public string type { get; set; }
        public string otp { get; set; }
        public string token { get; set; }
        public string company { get; set; }
        public string error { get; set; }
    }
}
