/*
 * Gives every service the API base address and the version segment. It also provides one
 * HttpClient shared by all services, plus common helpers for storing the login token and turning a
 * failed response into text.
 */
using ePen.Models;
using System.Net.Http;
using System.Net.Http.Headers;

namespace ePen.Services
{
    public abstract class BaseService
    {
        public string BaseURL
        {
            get
            {
                return Globals.APIPath;
            }
        }
        public string BaseVersion
        {
            get
            {
                return "v1";
            }
        }

        private static HttpClient _httpClient;
        /// <summary>
        /// Each read reapplies the bearer header from Globals.AuthenticationToken. An empty token
        /// leaves the previous header in place.
        /// </summary>
        public static HttpClient APIClient
        {
            get
            {

                if (_httpClient == null) _httpClient = new HttpClient();

                if (!string.IsNullOrEmpty(Globals.AuthenticationToken) || !string.IsNullOrWhiteSpace(Globals.AuthenticationToken))
                {
                    AuthenticationHeaderValue authentication = new AuthenticationHeaderValue("bearer", Globals.AuthenticationToken);
                    _httpClient.DefaultRequestHeaders.Authorization = authentication;
                }

                return _httpClient;
            }
        }

        protected void UpdateToken(string token)
        {
            Globals.AuthenticationToken = token;
        }

        protected string GetErrorMessage(BaseResponse response)
        {

            // Message is used only when there are no errors. Otherwise the errors are joined with
            // no separator, so A and B give AB, and an empty string means neither was set.
            if ((response.Errors == null || response.Errors.Count <= 0) && response.Message != null && !string.IsNullOrEmpty(response.Message))
            {
                return response.Message;
            }
            else
            {
                if (response.Errors == null || response.Errors.Count == 0)
                {
                    return string.Empty;
                }
                else
                {
                    return string.Join("", response.Errors.ToArray());
                }
            }

        }
    }
}
