using ePen.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ePen.Services
{
	/// <summary>
	/// Provides methods to work with valuator valuation setting module
	/// </summary>
	public class ValuatorValuationSettingService : BaseService, IValuatorValuationSettingService
	{
		#region Parameters
		/// <summary>
		/// Gets the URL path
		/// </summary>
		private string URLPath => BaseURL + "/" + BaseVersion + "/ValuatorValuationSetting";
		#endregion

		#region Methods
		#region SaveAsync
		/// <summary>
		/// Saves valuator valuation setting details
		/// </summary>
		/// <param name="setting">Valuator valuation setting</param>
		/// <returns>Affeted records count</returns>
		public async Task<int> SaveAsync(ValuatorValuationSettingModel setting)
		{
			// The setting is POSTed whole, and the server replies with the count of affected
			// records.
			string jsonData = JsonConvert.SerializeObject(setting);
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
				// The raw body is thrown as the message when it isn't a valid APIResponse.
				throw new Exception(result);
			}
			if (!response.Succeed)
				throw new Exception(GetErrorMessage(response));

			// A null Data becomes 0, which reads as no records saved.
			int affectedRecordsCount = Convert.ToInt32(response.Data);
			return affectedRecordsCount;
		}
		#endregion
		#endregion
	}
}
