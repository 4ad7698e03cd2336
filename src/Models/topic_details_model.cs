/*
 * Describes a topic details response: a list of Result entries and an error string.
 */
using System.Collections.Generic;

namespace altevik.Models
{
    public class topic_details_model
    {
        public List<Result> results { get; set; }
        public string error { get; set; }
    }

    public class Result
    {
        public string Topic_Name { get; set; }
        public string Topic_Code { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
        /// <summary>
        /// company and the heading, content, benefit, material, goal and outline fields are object,
        /// so they may hold any value or null and need a type check before use as text.
        /// </summary>
        public object company { get; set; }
        public string Duration { get; set; }
        public string Venue { get; set; }
        public object Topic_Heading { get; set; }
        public object Topic_Content { get; set; }
        public object Topic_Benefit { get; set; }
        public object topic_material { get; set; }
        public object Training_Goal { get; set; }
        public object Training_Outline { get; set; }
    }


}
