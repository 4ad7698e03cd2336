/*
 * Carries a token, type and topic code for registering on a topic.
 */
namespace altevik.Models
{
    public class topicregistration_model
    {
        public string token { get; set; }
        public string type { get; set; }
        public string topiccode { get; set; }
        /// <summary>
        /// Separate from topiccode above, and nothing here copies one into the other, so the two
        /// can differ.
        /// </summary>
        public string Topic_Code { get; set; }
    }
}
