/*
 * An examination is either active (1) or inactive (2).
 */
namespace ePen.Models
{
    public enum ExaminationStatuses
    {
        Active = 1,
        Inactive = 2
    }
}
