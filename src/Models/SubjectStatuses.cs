/*
 * A subject is either active (1) or inactive (2).
 */
namespace ePen.Models
{
    public enum SubjectStatuses
    {
        Active = 1,
        Inactive = 2
    }
}
