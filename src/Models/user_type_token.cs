/*
 * Pairs a token with its user type, with no logic.
 */
namespace altevik.Models
{
    public class user_type_token
    {
        public string token { get; set; }
        public string type { get; set; }
    }
}
