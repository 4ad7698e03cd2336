/*
 * Holds a trainer's interest in a topic: name, code and venue, with token and type.
 */
namespace altevik.Models
{
    public class trainer_intrests_model
    {
        public string token { get; set; }
        public string type { get; set; }
        public string topicname { get; set; }
        public string topiccode { get; set; }
        public string venue { get; set; }
    }
}
