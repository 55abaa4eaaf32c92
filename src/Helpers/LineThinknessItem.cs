/*
 * Holds one line-thickness choice: a label, a float value and an image.
 */
using System;

namespace ePen.Helpers
{
    public class LineThinknessItem
    {
        public string Text { get; set; }
        public float Value { get; set; }
        public Uri Image { get; set; }
    }
}
