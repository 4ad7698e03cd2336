/*
 * Describes a trainer's orders: a list of TrainerOrder entries and an error string.
 */
using System.Collections.Generic;

namespace altevik.Models
{
    /// <summary>
    /// Has no access modifier, so it is internal, while TrainerOrder below is public.
    /// </summary>
    class trainer_orders_model
    {
        public List<TrainerOrder> trainer_orders { get; set; }
        public string error { get; set; }
    }

    public class TrainerOrder
    {
        public string Topic_Name { get; set; }
        public string Topic_Code { get; set; }
        /// <summary>
        /// Date, Time, Duration, company and the topic detail fields are object, so any value or
        /// null may appear there.
        /// </summary>
        public object Date { get; set; }
        public object Time { get; set; }
        public object company { get; set; }
        public object Duration { get; set; }
        public string Venue { get; set; }
        public object Topic_Heading { get; set; }
        public object Topic_Content { get; set; }
        public object Topic_Benefit { get; set; }
        public object topic_material { get; set; }
        public object Training_Goal { get; set; }
        public object Training_Outline { get; set; }
    }


}
