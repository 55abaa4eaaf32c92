/*
 * Async queries centred on a valuator: profile lookup, getting a booklet to valuate or retotal,
 * valuated-booklet counts, score and daily-count reports, and status updates.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ePen.Models;
using ePen.Models.Enums;

namespace ePen.Services
{
    public interface IValuatorService
    {
        Task<ValuatorModel> GetValuatorAsync(string valuatorCode);
        /// <summary>
        /// The parameter order here differs from GetBookletForRetotallingAsync, which puts subject
        /// before examination code.
        /// </summary>
        Task<AllotedBookletModel> GetBookletForValuationAsync(string valuatorCode, string examinationCode, string subjectCode, string valuationTypeCode);
        Task<vwValuatorValuatedBookletSummaryModel> GetValuatorValuatedBookletSummaryAsync(string valuatorCode);
        /// <summary>
        /// The score summary is limited to a single valuation date.
        /// </summary>
        Task<IEnumerable<vwBookletScoreSummaryModel>> GetBookletScoreSummaryAsync(string examinationCode, string subjectCode, string valuatorCode, DateTime valuationDate);
        Task<IEnumerable<vwValuatorDailyBookletsCountModel>> GetBookletsCountAsync(string examinationCode, string subjectCode, string valuatorCode);
        Task<int> UpdateValuatorStatusAsync(string valuatorCode, ValuatorStatuses status);
        Task<RetotallingBookletStatusModel> GetBookletForRetotallingAsync(string valuatorCode, string subjectCode, string examinationCode, string valuationTypeCode);
    }
}
