/*
 * Holds a trainee's orders: Trainee_orders_model pairs one Orders value with an error string, and
 * Orders carries two separate lists, one of Myorder entries and one of ConfirmOrder entries. None
 * of the classes has any logic.
 */
using System.Collections.Generic;

namespace altevik.Models
{
    public class Trainee_orders_model
    {
        public Orders orders { get; set; }
        public string error { get; set; }
    }

    public class Myorder
    {
        public string Topic_name { get; set; }
        public string Topic_code { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
        public string Duration { get; set; }
        public string Venue { get; set; }
        public string RegisterDate { get; set; }
    }

    public class ConfirmOrder
    {
        public string Topic_name { get; set; }
        public string Topic_code { get; set; }
        public string Date { get; set; }
        /// <summary>
        /// Time, Duration and Venue are object here rather than string as in Myorder, so callers
        /// must check the runtime type before using them as text.
        /// </summary>
        public object Time { get; set; }
        public object Duration { get; set; }
        public object Venue { get; set; }
        public string RegisterDate { get; set; }
    }

    public class Orders
    {
        public List<Myorder> myorders { get; set; }
        public List<ConfirmOrder> ConfirmOrder { get; set; }
    }
}
