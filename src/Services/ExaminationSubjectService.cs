/*
 * Fetches the subjects related to one examination with a GET and returns them as
 * vwExaminationSubjectModel objects, or null when the envelope has no data. A failed envelope or a
 * body that is not JSON becomes an exception.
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
    /// Provides methods to work with examination subject module
    /// </summary>
    public class ExaminationSubjectService : BaseService, IExaminationSubjectService
    {
        #region Parameters
        /// <summary>
        /// Gets the URL path
        /// </summary>
        private string ExamSubjectURLPath => BaseURL + "/" + BaseVersion + "/ExaminationSubject";
        #endregion

        #region Methods
        #region GetExaminationSubjectsAsync
        /// <summary>
        /// Gets all examination subjects
        /// </summary>
        /// <param name="examinationCode">Examination code</param>
        /// <returns>List of examination subjects</returns>
        public async Task<IEnumerable<vwExaminationSubjectModel>> GetExaminationSubjectsAsync(string examinationCode)
        {
            // The URL is ExaminationSubject/{examinationCode}/related with the code appended as
            // given, so an empty code yields a double slash in the path.
            HttpResponseMessage message = await APIClient.GetAsync(ExamSubjectURLPath + "/" + examinationCode + "/related");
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
            // Unlike the other calls in these services, this message is prefixed with 'Errors
            // occured. ', so any text shown to a user carries that prefix.
            if (!response.Succeed)
                throw new Exception("Errors occured. " + GetErrorMessage(response));
            if (response.Data == null)
                return null;

            // Data is turned back into text and parsed again; it must hold a JSON array to fit the
            // list type.
            IEnumerable<vwExaminationSubjectModel> examSubjects = JsonConvert.DeserializeObject<IEnumerable<vwExaminationSubjectModel>>(response.Data.ToString());
            return examSubjects;
        }
        #endregion
        #endregion
    }
}
