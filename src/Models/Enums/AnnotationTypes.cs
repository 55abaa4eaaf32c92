/*
 * Six annotation tools, from highlighter through to tick and cross marks.
 */
namespace ePen.Models.Enums
{
    public enum AnnotationTypes
    {
        Highlighter = 1,
        StickyNotes = 2,
        Rectangle = 3,
        Freehand = 4,
        Tick = 5,
        Cross = 6
    }
}
