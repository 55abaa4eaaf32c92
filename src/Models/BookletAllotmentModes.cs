/*
 * Booklets are allotted either automatically (1) or manually (2).
 */
namespace ePen.Models
{
    public enum BookletAllotmentModes
    {
        Automatic = 1,
        Manual = 2
    }
}
