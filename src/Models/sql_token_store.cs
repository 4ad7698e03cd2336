/*
 * Defines the SQLite row that stores a token, its type and an email.
 */
using SQLite;

namespace altevik.Models
{
    public class sql_token_store
    {
        /// <summary>
        /// Id is the table key, and left unset it is 0, so distinct rows need distinct Ids.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        public string token { get; set; }
        public string type { get; set; }
        public string email { get; set; }
    }
}
