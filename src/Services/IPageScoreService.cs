/*
 * Saves one page score and lists a booklet's page scores by booklet, subject and valuation type.
 */
using ePen.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ePen.Services
{
    public interface IPageScoreService
    {
        Task<int> SavePageScoreAsync(AllotedBookletPageScoreModel score);
        Task<IEnumerable<AllotedBookletPageScoreModel>> GetBookletPageScoresAsync(string bookletCode, string subjectCode, string valuationTypeCode);
    }
}
