/*
 * Async operations on an allotted booklet: submitting it with comments and a path, rejecting it,
 * and fetching per-question scores by booklet, subject, valuation type and valuator.
 */
using ePen.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ePen.Services
{
    public interface IAllotedBookletService
    {
        Task<int> SubmitAsync(AllotedBookletModel booklet, string comments, string bookletPath, BookletSubmissionTypes submissionType);
        Task<int> RejectAsync(AllotedBookletModel booklet);
        Task<IEnumerable<QuestionPaperQuestionScoreModel>> GetBookletsQuestionScore(string bookletCode, string subjectCode, string valuationTypeCode, string valuatorCode);
    }
}
