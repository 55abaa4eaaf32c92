/*
 * Async save, delete and per-booklet listing of booklet annotations, with both writes returning an
 * int.
 */
using ePen.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ePen.Services
{
    public interface IAnnotationService
    {
        Task<int> SaveAnnotationAsync(AllotedBookletAnnotationModel annotation);
        Task<int> DeleteAnnotationAsync(AllotedBookletAnnotationModel annotation);
        /// <summary>
        /// Annotations are looked up by booklet, subject and valuation type taken together.
        /// </summary>
        Task<IEnumerable<AllotedBookletAnnotationModel>> GetAnnotationsByBookletAsync(string bookletCode, string subjectCode, string valuationTypeCode);
    }
}
