/*
 * Gathers every field of a user profile to be saved, from name and contact details to business
 * data, consent flags and proof, with token and type alongside.
 */
namespace altevik.Models
{
    public class new_user_save_profile_altevik
    {
        public string token { get; set; }
        public string type { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        /// <summary>
        /// Image data is kept as a plain string, and nothing here checks or limits its content or
        /// size.
        /// </summary>
        public string imagedata { get; set; }
        public string company { get; set; }
        public string countrycode { get; set; }
        public string mobile { get; set; }
        public string website { get; set; }
        public string address { get; set; }
        public string pincode { get; set; }
        public string city { get; set; }
        public string country { get; set; }
        public string Businessact { get; set; }
        public string companysize { get; set; }
        public string contactdb { get; set; }
        /// <summary>
        /// terms and mailupdate are strings, not booleans, so any text can be stored in them.
        /// </summary>
        public string terms { get; set; }
        public string mailupdate { get; set; }
        public string proof { get; set; }
        public string proofpath { get; set; }
        public string newmail { get; set; }
        public string newuser { get; set; }
    }
}
