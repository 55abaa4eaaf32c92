/*
 * Fetches the list of examinations with one GET, unwraps the response envelope and turns its Data
 * into ExaminationModel objects. It returns null when the envelope holds no data.
 */
using ePen.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace ePen.Services
{
	/// <summary>
	/// Provides methods to work with examination module
	/// </summary>
	public class ExaminationService : BaseService, IExaminationService
	{
		#region Parameters
		/// <summary>
		/// Gets the URL path
		/// </summary>
		private string ExaminationURLPath => BaseURL + "/" + BaseVersion + "/Examination";
		#endregion

		#region Methods
		#region GetExaminationsAsync
		/// <summary>
		/// Gets all examinations
		/// </summary>
		/// <returns>List of examinations</returns>
		public async Task<IEnumerable<ExaminationModel>> GetExaminationsAsync()
		{
			try
			{
				// ConfigureAwait(false) lets the rest of the method resume off the caller's
				// context; the awaits after it don't set it.
				HttpResponseMessage message = await APIClient.GetAsync(ExaminationURLPath).ConfigureAwait(false);
				string result = await message.Content.ReadAsStringAsync();
				APIResponse response = new APIResponse();
				try
				{
					response = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = message.ReasonPhrase };
				}
				catch (Exception ex)
				{
					// A body that is not JSON becomes an exception carrying the raw text.
					throw new Exception(result);
				}
				if (!response.Succeed)
					throw new Exception(GetErrorMessage(response));

				if (response.Data == null)
					return null;

				// Data is turned back into JSON text and parsed a second time into the list.
				IEnumerable<ExaminationModel> examinations = JsonConvert.DeserializeObject<IEnumerable<ExaminationModel>>(response.Data.ToString());
				return examinations;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		#endregion
		#endregion
	}
}
