/*
 * Plain data holder pairing a title and icon with a type.
 */
using System;
using Xamarin.Forms;
namespace altevik
{
    public class MasterPageItem
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public Type TargetType { get; set; }
    }
}
