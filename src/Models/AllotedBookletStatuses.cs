/*
 * Four allotted-booklet states, numbered explicitly from 1 to 4.
 */
namespace ePen.Models
{
    public enum AllotedBookletStatuses
    {
        Pending = 1,
        Rejected = 2,
        Submitted = 3,
        Queued = 4
    }
}
