using ePen.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ePen.Services
{
    /// <summary>
    /// Provides methods to work with valuator bank module
    /// </summary>
    public class ValuatorBankService : BaseService, IValuatorBankService
    {
        #region Parameters
        /// <summary>
        /// Gets the URL path
        /// </summary>
        private string URLPath => BaseURL + "/" + BaseVersion + "/ValuatorBank";
        #endregion

        #region Methods
        #region SaveValuatorBankDetailsAsync
        /// <summary>
        /// Saves valuator bank details
        /// </summary>
        /// <param name="bankDetails">Valuator bank details</param>
        /// <returns>Number of records affected</returns>
        public async Task<int> SaveValuatorBankDetailsAsync(ValuatorBankModel bankDetails)
        {
            // The bank details are sent by POST for both create and update, and the server decides
            // which one applies.
            string jsonData = JsonConvert.SerializeObject(bankDetails);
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
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response));

            // The reply is a count of affected records, and 0 when Data is null.
            int affectedRecordsCount = Convert.ToInt32(response.Data);
            return affectedRecordsCount;
        }
        #endregion

        #region GetValuatorBankDetailsAsync
        /// <summary>
        /// Gets the bank details of a particular valuator
        /// </summary>
        /// <param name="valuatorCode">Valuator code</param>
        /// <returns>ValuatorBankModel instance</returns>
        public async Task<ValuatorBankModel> GetValuatorBankDetailsAsync(string valuatorCode)
        {
            // The valuator code is put into the path unescaped.
            HttpResponseMessage message = await APIClient.GetAsync(URLPath + "/" + valuatorCode);
            string result = await message.Content.ReadAsStringAsync();
            // There is no try/catch, so a body that isn't JSON throws the serializer's own
            // exception; an empty body fails with the status's reason phrase.
            APIResponse response = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = message.ReasonPhrase };
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response));

            // When the valuator has no bank record yet, Data is null and the method returns null.
            if (response.Data == null)
                return null;
            ValuatorBankModel detail = JsonConvert.DeserializeObject<ValuatorBankModel>(response.Data.ToString());
            return detail;
        }
        #endregion
        #endregion
    }
}
