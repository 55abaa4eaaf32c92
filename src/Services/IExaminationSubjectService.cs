/*
 * Fetches the subject rows of one examination, selected by its examination code.
 */
using ePen.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ePen.Services
{
    public interface IExaminationSubjectService
    {
        Task<IEnumerable<vwExaminationSubjectModel>> GetExaminationSubjectsAsync(string examinationCode);
    }
}
