/*
 * Wraps the Valuator endpoints: a PUT changes a valuator's status, and GETs fetch the valuator
 * record, the next booklet to value or retotal, and summaries and counts of valued booklets. Each
 * call builds its URL from the codes in a fixed segment order and reads the reply as text. It
 * parses that text into the response envelope and throws when Succeed is false; the HTTP status
 * code is never checked. Reads return null when Data is missing and otherwise parse Data again
 * into the target type. Most calls turn a body that is not JSON into an exception carrying the raw
 * text, but two let the serializer's exception through.
 */
using ePen.Models;
using ePen.Models.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ePen.Services
{
    /// <summary>
    /// Provides methods to work with valuator module
    /// </summary>
    public class ValuatorService : BaseService, IValuatorService
    {
        #region Parameters
        /// <summary>
        /// Gets the URL path
        /// </summary>
        private string URLPath => BaseURL + "/" + BaseVersion + "/Valuator";
        #endregion

        #region Methods
        #region UpdateValuatorStatusAsync
        /// <summary>
        /// Updates valuator status
        /// </summary>
        /// <param name="valuatorCode">Valuator code</param>
        /// <param name="status">Valuator status</param>
        /// <returns>Number of records affected</returns>
        public async Task<int> UpdateValuatorStatusAsync(string valuatorCode, ValuatorStatuses status)
        {
            // The anonymous object's names, ValuatorCode and Status, become the JSON keys the
            // server reads.
            string jsonData = JsonConvert.SerializeObject(new
            {
                ValuatorCode = valuatorCode,
                Status = status
            });
            var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
            // The status update goes by PUT to Valuator/UpdateStatus, with both values in the body
            // rather than the URL.
            HttpResponseMessage message = await APIClient.PutAsync(URLPath + "/UpdateStatus", content);
            string result = await message.Content.ReadAsStringAsync();
            APIResponse response = new APIResponse();
            try
            {
                response = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = message.ReasonPhrase };
            }
            catch (Exception ex)
            {
                throw new Exception(result);
            }
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response));

            // A null Data counts as 0 records affected.
            int affectedRecordsCount = Convert.ToInt32(response.Data);
            return affectedRecordsCount;
        }
        #endregion

        #region GetValuatorAsync
        /// <summary>
        /// Gets a valuator's detailed record
        /// </summary>
        /// <param name="valuatorCode">Valuator code</param>
        /// <returns>Valuator record</returns>
        public async Task<ValuatorModel> GetValuatorAsync(string valuatorCode)
        {
            // The path is Valuator/{valuatorCode}/detailed.
            HttpResponseMessage message = await APIClient.GetAsync(URLPath + "/" + valuatorCode + "/detailed");
            string result = await message.Content.ReadAsStringAsync();
            APIResponse response = new APIResponse();
            try
            {
                response = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = message.ReasonPhrase };
            }
            catch (Exception ex)
            {
                // A reply that is not JSON is rethrown with its raw text as the message.
                throw new Exception(result);
            }
            // When GetErrorMessage returns null, ?? "" gives an empty message instead of the
            // default Exception text.
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response) ?? "");

            if (response.Data == null)
                return null;
            ValuatorModel valuator = JsonConvert.DeserializeObject<ValuatorModel>(response.Data.ToString());
            return valuator;
        }
        #endregion

        #region GetBookletForValuationAsync
        /// <summary>
        /// Gets a booklet for valuation
        /// </summary>
        /// <param name="valuatorCode">Valuator code</param>
        /// <param name="examinationCode">Examination code</param>
        /// <param name="subjectCode">Subject code</param>
        /// <param name="valuationTypeCode">Valuation type code</param>
        /// <returns>AllottedBookletModel instance</returns>
        public async Task<AllotedBookletModel> GetBookletForValuationAsync(
            string valuatorCode, string examinationCode, string subjectCode, string valuationTypeCode
        )
        {
            // Segments follow the parameter order: valuator, exam, subject, valuation type. For
            // example V01, E01, S01 and T01 give Valuator/V01/E01/S01/T01/valuation.
            HttpResponseMessage message = await APIClient.GetAsync(URLPath + "/" + valuatorCode + "/" + examinationCode + "/"
                + subjectCode + "/" + valuationTypeCode + "/valuation");
            string result = await message.Content.ReadAsStringAsync();
            // No try/catch here, so a body that isn't JSON throws the serializer's exception.
            APIResponse response = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = message.ReasonPhrase };
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response) ?? "");
            // A successful reply without Data yields null, so callers must treat null as no
            // booklet returned.
            if (response.Data == null)
                return null;

            AllotedBookletModel booklet = JsonConvert.DeserializeObject<AllotedBookletModel>(response.Data.ToString());
            return booklet;
        }
        #endregion

        #region GetBookletForRetotallingAsync
        /// <summary>
        /// Gets a booklet for retotalling
        /// </summary>
        /// <param name="valuatorCode">Valuator code</param>
        /// <param name="subjectCode">Subject code</param>
        /// <param name="examinationCode">Exam code</param>
        /// <param name="valuationTypeCode">Valuation type code</param>
        /// <returns>RetotallingBookletStatusModel instance</returns>
        public async Task<RetotallingBookletStatusModel> GetBookletForRetotallingAsync(
            string valuatorCode, string subjectCode, string examinationCode, string valuationTypeCode
        )
        {
            // This method takes subject before exam and puts them in that order in the URL, the
            // reverse of GetBookletForValuationAsync. Callers passing positional arguments must
            // follow each method's own order.
            HttpResponseMessage message = await APIClient.GetAsync(URLPath + "/" + valuatorCode + "/" + subjectCode + "/"
                + examinationCode + "/" + valuationTypeCode + "/bookletforretotalling");
            string result = await message.Content.ReadAsStringAsync();
            APIResponse response = new APIResponse();
            try
            {
                response = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = message.ReasonPhrase };
            }
            catch (Exception ex)
            {
                throw new Exception(result);
            }
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response) ?? "");
            if (response.Data == null)
                return null;

            // Data is parsed into a RetotallingBookletStatusModel, not the AllotedBookletModel
            // that the valuation call returns.
            RetotallingBookletStatusModel booklet = JsonConvert.DeserializeObject<RetotallingBookletStatusModel>(response.Data.ToString());
            return booklet;
        }
        #endregion

        #region GetValuatorValuatedBookletSummaryAsync
        /// <summary>
        /// Gets valuator valuated booklet summary details
        /// </summary>
        /// <param name="valuatorCode">Valuator code</param>
        /// <returns>Valuator valuated booklet summary</returns>
        public async Task<vwValuatorValuatedBookletSummaryModel> GetValuatorValuatedBookletSummaryAsync(string valuatorCode)
        {
            // The path is Valuator/{valuatorCode}/valuatedbookletsummary.
            HttpResponseMessage message = await APIClient.GetAsync(URLPath + "/" + valuatorCode + "/valuatedbookletsummary");
            string result = await message.Content.ReadAsStringAsync();
            // As in GetBookletForValuationAsync, there is no try/catch, so a body that is not JSON
            // surfaces as the serializer's exception.
            APIResponse response = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = message.ReasonPhrase };
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response) ?? "");
            // A successful reply without Data returns null rather than an empty summary.
            if (response.Data == null)
                return null;

            vwValuatorValuatedBookletSummaryModel valuatedBookletSummary = JsonConvert.DeserializeObject<vwValuatorValuatedBookletSummaryModel>(response.Data.ToString());
            return valuatedBookletSummary;
        }
        #endregion

        #region GetBookletScoreSummaryAsync
        /// <summary>
        /// Gets booklet score summary
        /// </summary>
        /// <param name="examinationCode">Exam code</param>
        /// <param name="subjectCode">Subject code</param>
        /// <param name="valuatorCode">Valuator code</param>
        /// <param name="valuationDate">Valuation date</param>
        /// <returns>List of BookletScoreSummary objects</returns>
        public async Task<IEnumerable<vwBookletScoreSummaryModel>> GetBookletScoreSummaryAsync(
            string examinationCode, string subjectCode, string valuatorCode, DateTime valuationDate)
        {
            // The date is formatted "dd-MMM-yyyy" with English month names whatever the current
            // culture, for example 05-Mar-2024. Path order is valuator, date, subject, exam.
            HttpResponseMessage message = await APIClient.GetAsync(URLPath + "/" + valuatorCode + "/" + valuationDate.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture) + "/" + subjectCode + "/" + examinationCode + "/bookletscoresummary");
            string result = await message.Content.ReadAsStringAsync();
            APIResponse response = new APIResponse();
            try
            {
                response = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = message.ReasonPhrase };
            }
            catch (Exception ex)
            {
                throw new Exception(result);
            }
            // The same ?? "" guard as the other reads keeps a null error text from turning into
            // the default Exception message.
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response) ?? "");

            // A successful reply without Data gives null, not an empty list.
            if (response.Data == null)
                return null;
            // Data must hold a JSON array, since it is parsed into a list of summaries.
            IEnumerable<vwBookletScoreSummaryModel> bookletScoreSummaries = JsonConvert.DeserializeObject<IEnumerable<vwBookletScoreSummaryModel>>(response.Data.ToString());
            return bookletScoreSummaries;
        }
        #endregion

        #region GetBookletsCountAsync
        /// <summary>
        /// Gets bookets count based on valuator code, subject and exam
        /// </summary>
        /// <param name="examinationCode">Exam code</param>
        /// <param name="subjectCode">Subject code</param>
        /// <param name="valuatorCode">Valuator code</param>
        /// <returns>Bookets count list</returns>
        public async Task<IEnumerable<vwValuatorDailyBookletsCountModel>> GetBookletsCountAsync(
            string examinationCode, string subjectCode, string valuatorCode)
        {
            // Parameters arrive as exam, subject, valuator, but the path runs valuator, subject,
            // exam. For example, exam E01, subject S01 and valuator V01 give
            // Valuator/V01/S01/E01/bookletscount.
            HttpResponseMessage message = await APIClient.GetAsync(URLPath + "/" + valuatorCode + "/" + subjectCode + "/" + examinationCode + "/bookletscount");
            string result = await message.Content.ReadAsStringAsync();
            APIResponse response = new APIResponse();
            try
            {
                response = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = message.ReasonPhrase };
            }
            catch (Exception ex)
            {
                throw new Exception(result);
            }
            // A false Succeed throws before Data is looked at, so a partial Data on failure is
            // never returned.
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response) ?? "");

            if (response.Data == null)
                return null;
            // Each element of the Data array becomes one vwValuatorDailyBookletsCountModel.
            IEnumerable<vwValuatorDailyBookletsCountModel> bookletsCount = JsonConvert.DeserializeObject<IEnumerable<vwValuatorDailyBookletsCountModel>>(response.Data.ToString());
            return bookletsCount;
        }
        #endregion
        #endregion
    }
}
