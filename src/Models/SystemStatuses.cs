/*
 * System states: available, under repair or blocked, with values 1 to 3.
 */
namespace ePen.Models
{
    public enum SystemStatuses
    {
        Available = 1, 
        Repair = 2, 
        Blocked = 3
    }
}
