/*
 * Saves and loads a valuator's personal details through the ValuatorPersonal endpoint. A POST
 * returns the affected-record count from the envelope's Data, and a GET by valuator code returns
 * the stored ValuatorPersonalModel or null. Each call reads the body as text and parses it into
 * the response envelope. A body that is not JSON becomes an exception with the raw text, and a
 * false Succeed also throws.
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
    /// Provides methods to work with valuator personal module
    /// </summary>
    public class ValuatorPersonalService : BaseService, IValuatorPersonalService
    {
        #region Parameters
        /// <summary>
        /// Gets the URL path
        /// </summary>
        private string URLPath => BaseURL + "/" + BaseVersion + "/ValuatorPersonal";
        #endregion

        #region Methods
        #region SaveValuatorPersonalDetailsAsync
        /// <summary>
        /// Saves valuator personal details
        /// </summary>
        /// <param name="personalDetails">Valuator personal details</param>
        /// <returns>Number of records affected</returns>
        public async Task<int> SaveValuatorPersonalDetailsAsync(ValuatorPersonalModel personalDetails)
        {
            string jsonData = JsonConvert.SerializeObject(personalDetails);
            var content = new StringContent(jsonData, Encoding.UTF8, "application/json");

            // No status code is checked; a failed HTTP call is only detected through the body it
            // returns.
            HttpResponseMessage message = await APIClient.PostAsync(URLPath, content);
            string result = await message.Content.ReadAsStringAsync();
            APIResponse response = new APIResponse();
            try
            {
                // An empty body parses to null, so the fallback envelope takes the HTTP reason
                // phrase as its message.
                response = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = message.ReasonPhrase };
            }
            catch (Exception ex)
            {
                throw new Exception(result);
            }
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response));

            // The affected count comes from Data, and a null Data gives 0.
            int affectedRecordsCount = Convert.ToInt32(response.Data);
            return affectedRecordsCount;
        }
        #endregion

        #region GetValuatorPersonalDetailsAsync
        /// <summary>
        /// Gets the personal details of a particular valuator
        /// </summary>
        /// <param name="valuatorCode">Valuator code</param>
        /// <returns>ValuatorPersonalModel instance</returns>
        public async Task<ValuatorPersonalModel> GetValuatorPersonalDetailsAsync(string valuatorCode)
        {
            // The request path is ValuatorPersonal/{valuatorCode}, with the code appended as
            // given.
            HttpResponseMessage message = await APIClient.GetAsync(URLPath + "/" + valuatorCode);
            string result = await message.Content.ReadAsStringAsync();
            APIResponse response = new APIResponse();
            try
            {
                response = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = message.ReasonPhrase };
            }
            catch (Exception ex)
            {
                // The raw body becomes the message, which keeps the server's text visible but
                // drops the parser's details.
                throw new Exception(result);
            }
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response));

            if (response.Data == null)
                return null;
            // Data is turned back into JSON text and parsed a second time into the model.
            ValuatorPersonalModel personalDetails = JsonConvert.DeserializeObject<ValuatorPersonalModel>(response.Data.ToString());
            return personalDetails;
        }
        #endregion
        #endregion
    }
}
