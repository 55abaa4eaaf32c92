/*
 * Candidate booklet states; Missing is 0, which makes it the enum's default value.
 */
namespace ePen.Models
{
    public enum CandidateBookletStatuses
    {
        Missing = 0,
        Available = 1,
        Absent = 2,
        Malpracticed = 3
    }
}
