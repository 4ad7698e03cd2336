/*
 * Holds a user's profile data as a list of Myprofile entries with an error string, so the list may
 * hold several profiles or none.
 */
using System.Collections.Generic;

namespace altevik.Models
{
    public class user_info_model
    {
		public List<Myprofile> myprofile { get; set; }
		public string error { get; set; }
    }

    public class Myprofile
    {
        /// <summary>
        /// token and type are object here, while the profile save model types them as string.
        /// </summary>
        public object token { get; set; }
        public object type { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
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
        /// <summary>
        /// contactdb, terms, proof and proofpath are object too, so they need a type check before
        /// use as text.
        /// </summary>
        public object contactdb { get; set; }
        public object terms { get; set; }
        public string mailupdate { get; set; }
        public object proof { get; set; }
        public object proofpath { get; set; }
    }
}
