/*
 * Adds, updates and lists the page navigation records of an allotted booklet; each write returns
 * an int, and listing filters by booklet, subject and valuation type.
 */
using ePen.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ePen.Services
{
    public interface IPageNavigationService
    {
        Task<int> AddPageNavigationAsync(AllotedBookletPageNavigationModel navigation);
        Task<int> UpdatePageNavigationAsync(AllotedBookletPageNavigationModel lnavigation);
        Task<IEnumerable<AllotedBookletPageNavigationModel>> GetNavigationsAsync(string bookletCode, string subjectCode, string valuationTypeCode);
    }
}
