/*
 * Five valuator roles numbered 1 to 5, from Internal to Admin.
 */
namespace ePen.Models
{
    public enum ValuatorTypes
    {
        Internal = 1,
        External = 2,
        Moderator = 3,
        Chief = 4,
        Admin = 5
    }
}
