/*
 * Sends and reads the score records of booklet pages. A POST stores one
 * AllotedBookletPageScoreModel and returns the id taken from Data, and a GET lists the records for
 * a booklet, subject and valuation type. Both read the whole reply as text and parse it into the
 * response envelope. They throw the raw body when it is not JSON, or an exception built by
 * GetErrorMessage when Succeed is false.
 */
using ePen.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ePen.Services
{
    /// <summary>
    /// Provides methods to work with page score module
    /// </summary>
    public class PageScoreService : BaseService, IPageScoreService
    {
        #region Parameters
        /// <summary>
        /// Gets the URL path
        /// </summary>
        private string URLPath => BaseURL + "/" + BaseVersion + "/BookletPageScore";
        #endregion

        #region Methods
        #region SavePageScoreAsync
        /// <summary>
        /// Saves score details of a page
        /// </summary>
        /// <param name="score">Page score model instance</param>
        /// <returns>Id of newly added page score record</returns>
        public async Task<int> SavePageScoreAsync(AllotedBookletPageScoreModel score)
        {
            string jsonData = JsonConvert.SerializeObject(score);
            var content = new StringContent(jsonData, Encoding.UTF8, "application/json");

            // The HTTP status is not checked; success rests only on the envelope's Succeed flag.
            HttpResponseMessage message = await APIClient.PostAsync(URLPath, content);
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

            // Data is taken as the new record's id, and a null Data gives 0, which this value
            // alone cannot tell apart from a real id of 0.
            int pageScoreId = Convert.ToInt32(response.Data);
            return pageScoreId;
        }
        #endregion

        #region GetBookletPageScoresAsync
        /// <summary>
        /// Gets page score records of a booklet
        /// </summary>
        /// <param name="bookletCode">Booklet code</param>
        /// <param name="subjectCode">Subject code</param>
        /// <param name="valuationTypeCode">Valuation type code</param>
        /// <returns>List of page score records</returns>
        public async Task<IEnumerable<AllotedBookletPageScoreModel>> GetBookletPageScoresAsync(
            string bookletCode, string subjectCode, string valuationTypeCode
        )
        {
            // The path is BookletPageScore/{booklet}/{subject}/{valuationType}/booklet, booklet
            // first, unlike the exam-first order of the booklet PDF URLs.
            HttpResponseMessage message = await APIClient.GetAsync(URLPath + "/" + bookletCode + "/" + subjectCode + "/"
                + valuationTypeCode + "/booklet");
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

            // A successful reply with no Data returns null rather than an empty list, so callers
            // must handle both.
            if (response.Data == null)
                return null;
            IEnumerable<AllotedBookletPageScoreModel> pageScores = JsonConvert.DeserializeObject<IEnumerable<AllotedBookletPageScoreModel>>(response.Data.ToString());
            return pageScores;
        }
        #endregion
        #endregion
    }
}
