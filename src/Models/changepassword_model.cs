/*
 * Carries a password change request: old and new password with token and type, plus an error
 * string.
 */
namespace altevik.Models
{
    public class changepassword_model
    {
        public string token { get; set; }
        public string type { get; set; }
        public string Old_pass { get; set; }
        public string New_pass { get; set; }
        public string error { get; set; }
    }
}
