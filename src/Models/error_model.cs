/*
 * Wraps a single error string, with no other data or logic.
 */
namespace altevik.Models
{
    public class error_model
    {
        public string error { get; set; }
    }
}
