namespace altevik.Models
{
    public class erroro_model_alnelor
    {
        public string error { get; set; }
    }
}
