/*
 * A course is either active (1) or inactive (2).
 */
namespace ePen.Models
{
    public enum CourseStatuses
    {
        Active = 1,
        Inactive = 2
    }
}
