/*
 * Saves and loads a valuator's identity details through the ValuatorIdentity endpoint. A POST
 * sends the model and returns the affected-record count, and a GET by valuator code returns the
 * stored model or null. Both parse the reply into the response envelope and throw when its Succeed
 * flag is false.
 */
using ePen.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ePen.Services
{
    /// <summary>
    /// Provides methods to work with valuator identity module
    /// </summary>
    public class ValuatorIdentityService : BaseService, IValuatorIdentityService
    {
        #region Parameters
        /// <summary>
        /// Gets the URL path
        /// </summary>
        private string URLPath => BaseURL + "/" + BaseVersion + "/ValuatorIdentity";
        #endregion

        #region Methods
        #region SaveValuatorIdentityAsync
        /// <summary>
        /// Saves valuator identity details
        /// </summary>
        /// <param name="identityDetails">Valuator identity details</param>
        /// <returns>Number of records affected</returns>
        public async Task<int> SaveValuatorIdentityAsync(ValuatorIdentityModel identityDetails)
        {
            string jsonData = JsonConvert.SerializeObject(identityDetails);
            var content = new StringContent(jsonData, Encoding.UTF8, "application/json");

            // Saving POSTs to the bare path with nothing identifying the valuator in the URL; the
            // server has only the serialized body to go on.
            HttpResponseMessage message = await APIClient.PostAsync(URLPath, content);
            string result = await message.Content.ReadAsStringAsync();
            APIResponse response = new APIResponse();
            try
            {
                response = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = message.ReasonPhrase };
            }
            catch (Exception ex)
            {
                // A reply that is not JSON, such as an HTML error page, surfaces with its raw text
                // as the exception message.
                throw new Exception(result);
            }
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response));

            // A null Data counts as 0 records affected.
            int affectedRecordsCount = Convert.ToInt32(response.Data);
            return affectedRecordsCount;
        }
        #endregion

        #region GetValuatorIdentityDetailsAsync
        /// <summary>
        /// Gets the identity details of a particular valuator
        /// </summary>
        /// <param name="valuatorCode">Valuator code</param>
        /// <returns>ValuatorIdentityModel instance</returns>
        public async Task<ValuatorIdentityModel> GetValuatorIdentityDetailsAsync(string valuatorCode)
        {
            // The valuator code is appended as the last path segment, as given.
            HttpResponseMessage message = await APIClient.GetAsync(URLPath + "/" + valuatorCode);
            string result = await message.Content.ReadAsStringAsync();
            // This read has no try/catch, so a body that is not JSON throws the serializer's
            // exception rather than the raw text.
            APIResponse response = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = message.ReasonPhrase };
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response));

            // Null here means the request succeeded but no identity record came back.
            if (response.Data == null)
                return null;
            ValuatorIdentityModel detail = JsonConvert.DeserializeObject<ValuatorIdentityModel>(response.Data.ToString());
            return detail;
        }
        #endregion
        #endregion
    }
}
