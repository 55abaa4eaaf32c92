/*
 * Wraps the account endpoints of the API. LoginAsync posts the credentials and, on success, stores
 * the returned JWT through UpdateToken so that later APIClient requests carry it as a bearer
 * header. ChangePasswordAsync sends the old and new passwords with PUT. Both unwrap the common
 * APIResponse envelope and turn a failed or unreadable response into an exception.
 */
using ePen.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ePen.Services
{
    public class AccountService : BaseService, IAccountService
    {

        private string URLPath
        {
            get
            {
                return BaseURL + "/account";
            }
        }

        public async Task<APIResponseToken> LoginAsync(string valuatorCode, string password)
        {
            var jsonData = JsonConvert.SerializeObject(new { ValuatorCode = valuatorCode, Password = password });

            var content = new StringContent(jsonData, Encoding.UTF8, "application/json");

            var response = await APIClient.PostAsync(URLPath + "/authenticate", content);

            var result = await response.Content.ReadAsStringAsync();

            var data = new APIResponse();
            // A body that is not JSON makes DeserializeObject throw, and the raw body then becomes
            // the exception message. An empty body deserializes to null, so the fallback carries
            // the HTTP reason phrase instead.
            try
            {
                data = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = response.ReasonPhrase };
            }
            catch (Exception)
            {
                throw new Exception(result);
            }

            if (!data.Succeed) throw new Exception(GetErrorMessage(data) ?? "");

            // Data is turned back into JSON text and parsed again into the token type.
            var token = JsonConvert.DeserializeObject<APIResponseToken>(data.Data.ToString());

            // This must run before any other service call that needs authorization, because
            // APIClient reads the stored token on each access.
            UpdateToken(token.JWToken);

            return token;
        }
        public async Task<bool> ChangePasswordAsync(string valuatorCode, string password, string newPassword)
        {
            var jsonData = JsonConvert.SerializeObject(new { ValuatorCode = valuatorCode, Password = password, NewPassword = newPassword });

            var content = new StringContent(jsonData, Encoding.UTF8, "application/json");

            var response = await APIClient.PutAsync(URLPath + "/change-password-username", content);

            var result = await response.Content.ReadAsStringAsync();

            var data = new APIResponse();
            try
            {
                data = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = response.ReasonPhrase };
            }
            catch (Exception)
            {
                throw new Exception(result);
            }

            if (!data.Succeed) throw new Exception(GetErrorMessage(data) ?? "");

            var isSuccess = Convert.ToBoolean(data.Data);

            return isSuccess;
        }

    }
}
