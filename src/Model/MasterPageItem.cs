/*
 * Plain data holder pairing a title and icon string with a target Type.
 */
using System;

namespace MyVTUCSE.Model
{
    public class MasterPageItem
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public Type TargetType { get; set; }
    }
}
