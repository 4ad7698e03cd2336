/*
 * Carries a topic registration: token, type, topic code and an image string.
 */
namespace altevik.Models
{
    public class topic_regisrtation
    {
        public string token { get; set; }
        public string topic_code { get; set; }
        public string imgata { get; set; }
        public string type { get; set; }
    }
}
