namespace altevik.Models
{
    /// <summary>
    /// The error text sits beside the profile fields, so one object carries either outcome.
    /// </summary>
    public class myprofile_model
    {
        public string email { get; set; }
        public string error { get; set; }
        public string username { get; set; }
        public string phone { get; set; }
        public string company { get; set; }
    }
}
