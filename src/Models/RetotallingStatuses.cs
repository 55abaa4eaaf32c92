/*
 * Retotalling outcomes; NotSubmitted is 0, which makes it the enum's default value.
 */
namespace ePen.Models
{
    public enum RetotallingStatuses
    {
        NotSubmitted = 0,
        Valid = 1,
        Invalid = 2
    }
}
