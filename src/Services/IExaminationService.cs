/*
 * Asynchronously fetches the examinations list, and the call takes no filter.
 */
using ePen.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ePen.Services
{
    public interface IExaminationService
    {
        Task<IEnumerable<ExaminationModel>> GetExaminationsAsync();
    }
}
