/*
 * Three ways a valuator can finish a booklet, one of them rejection.
 */
namespace ePen.Models
{
    public enum BookletSubmissionTypes
    {
        SubmitAndExit = 1,
        SubmitAndLoadNext = 2,
        Reject = 3
    }
}
