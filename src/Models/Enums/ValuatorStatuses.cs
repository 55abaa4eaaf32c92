/*
 * Valuator states, where LoggedIn uses 11, set apart from 1 to 3.
 */
namespace ePen.Models.Enums
{
    public enum ValuatorStatuses
    {
        Active = 1,
        Blocked = 2,
        Deleted = 3,
        LoggedIn = 11
    }
}
