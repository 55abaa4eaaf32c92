/*
 * Fetches booklet PDFs as strings for valuation or retotalling and records a retotalling status
 * with remarks; the retotalling calls also need a valuation type code.
 */
using ePen.Models;
using System.Threading.Tasks;

namespace ePen.Services
{
    public interface IBookletService
    {
        Task<string> GetBookletPDFAsync(string examinationCode, string subjectCode, string bookletCode);
        Task<string> GetRetotallingBookletPDFAsync(string examinationCode, string subjectCode, string valuationTypeCode, string bookletCode);
        Task<int> UpdateRetotallingStatusAsync(string bookletCode, string subjectCode, string valuationTypeCode, string valuatorCode, RetotallingStatuses status, string remarks);
    }
}
