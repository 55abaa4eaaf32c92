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
    /// Provides methods to work with booklet page navigation module
    /// </summary>
    public class PageNavigationService : BaseService, IPageNavigationService
    {
        #region Parameters
        /// <summary>
        /// Gets the URL path
        /// </summary>
        private string URLPath => BaseURL + "/" + BaseVersion + "/BookletPageNavigation";
        #endregion

        #region Methods
        #region AddPageNavigationAsync
        /// <summary>
        /// Adds page navigation details for a booklet
        /// </summary>
        /// <param name="navigation">Page navigation model instance</param>
        /// <returns>Id of newly added navigation record</returns>
        public async Task<int> AddPageNavigationAsync(AllotedBookletPageNavigationModel navigation)
        {
            // The whole model is posted as JSON, so every serialized property is sent, including
            // empty ones.
            string jsonData = JsonConvert.SerializeObject(navigation);
            var content = new StringContent(jsonData, Encoding.UTF8, "application/json");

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
            // Any response that fails the Succeed check becomes a plain Exception carrying the
            // server's error text.
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response));

            // Data is taken as the new record id, and Convert.ToInt32 gives 0 when Data is null.
            int navigationId = Convert.ToInt32(response.Data);
            return navigationId;
        }
        #endregion

        #region UpdatePageNavigationAsync
        /// <summary>
        /// Updates the record of a booklet page navigation
        /// </summary>
        /// <param name="navigation">Page navigation model instance</param>
        /// <returns>Number of records affected</returns>
        public async Task<int> UpdatePageNavigationAsync(AllotedBookletPageNavigationModel navigation)
        {
            string jsonData = JsonConvert.SerializeObject(navigation);
            var content = new StringContent(jsonData, Encoding.UTF8, "application/json");

            HttpResponseMessage message = await APIClient.PutAsync(URLPath, content);
            string result = await message.Content.ReadAsStringAsync();
            // Unlike AddPageNavigationAsync, this call has no try/catch, so a body that isn't JSON
            // throws the serializer's exception, not the raw text.
            APIResponse response = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = message.ReasonPhrase };
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response));

            int affectedRecordsCount = Convert.ToInt32(response.Data);
            return affectedRecordsCount;
        }
        #endregion

        #region GetNavigationsAsync
        /// <summary>
        /// Gets page navigation records of a booklet
        /// </summary>
        /// <param name="bookletCode">Booklet code</param>
        /// <param name="subjectCode">Subject code</param>
        /// <param name="valuationTypeCode">Valuation type code</param>
        /// <returns>List of page navigation records</returns>
        public async Task<IEnumerable<AllotedBookletPageNavigationModel>> GetNavigationsAsync(
            string bookletCode, string subjectCode, string valuationTypeCode
        )
        {
            // The segment order is booklet, subject, valuation type, ending in "/booklet". It must
            // match the server route.
            HttpResponseMessage message = await APIClient.GetAsync(URLPath + "/" + bookletCode + "/" + subjectCode + "/"
                + valuationTypeCode + "/booklet");
            string result = await message.Content.ReadAsStringAsync();
            APIResponse response = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = message.ReasonPhrase };
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response));

            // A null list here means no records were returned, and callers must check for it.
            if (response.Data == null)
                return null;
            IEnumerable<AllotedBookletPageNavigationModel> pageNavigations = JsonConvert.DeserializeObject<IEnumerable<AllotedBookletPageNavigationModel>>(response.Data.ToString());
            return pageNavigations;
        }
        #endregion
        #endregion
    }
}
