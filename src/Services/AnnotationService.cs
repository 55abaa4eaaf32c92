/*
 * Saves, deletes and lists booklet annotations through the BookletAnnotation endpoint. Each call
 * unwraps the APIResponse envelope the same way: a non-JSON body becomes an exception whose
 * message is the raw body, and an unsuccessful envelope throws with the text from GetErrorMessage.
 * Saving returns the new annotation id, and deleting returns the affected-record count.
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
    public class AnnotationService : BaseService, IAnnotationService
    {

        /// <summary>
        /// This URLPath is public, unlike the other services' URLPath, and it is rebuilt from
        /// BaseURL on every read.
        /// </summary>
        public string URLPath
        {
            get
            {
                return BaseURL + "/" + BaseVersion + "/BookletAnnotation";
            }
        }

        /// <summary>
        /// Returns the id the server assigns; DeleteAnnotationAsync later expects that same value
        /// in AnnotationId.
        /// </summary>
        public async Task<int> SaveAnnotationAsync(AllotedBookletAnnotationModel annotation)
        {
            var jsonData = JsonConvert.SerializeObject(annotation);

            var content = new StringContent(jsonData, Encoding.UTF8, "application/json");

            var response = await APIClient.PostAsync(URLPath, content);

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

            if (!data.Succeed) throw new Exception(GetErrorMessage(data));

            int annotationId = Convert.ToInt32(data.Data);

            return annotationId;

        }

        public async Task<int> DeleteAnnotationAsync(AllotedBookletAnnotationModel annotation)
        {
            var jsonData = JsonConvert.SerializeObject(annotation);

            var content = new StringContent(jsonData, Encoding.UTF8, "application/json");

            // The annotation is identified only by its AnnotationId in the path, so id 42 gives
            // .../BookletAnnotation/42.
            var response = await APIClient.DeleteAsync(string.Format("{0}/{1}", URLPath, annotation.AnnotationId));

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

            if (!data.Succeed) throw new Exception(GetErrorMessage(data));

            int affectedRecordsCount = Convert.ToInt32(data.Data);

            return affectedRecordsCount;

        }

        public async Task<IEnumerable<AllotedBookletAnnotationModel>> GetAnnotationsByBookletAsync(string bookletCode, string subjectCode, string valuationTypeCode)
        {
            // The fixed /booklet suffix follows the three codes, so B1, S2 and V give
            // .../BookletAnnotation/B1/S2/V/booklet.
            var response = await APIClient.GetAsync(URLPath + "/" + bookletCode + "/" + subjectCode + "/" + valuationTypeCode + "/booklet");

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

            if (!data.Succeed) throw new Exception(GetErrorMessage(data));

            // When there is no data, the method returns null rather than an empty list.
            if (data.Data == null) return null;

            var annotations = JsonConvert.DeserializeObject<IEnumerable<AllotedBookletAnnotationModel>>(data.Data.ToString());

            return annotations;
        }
    }
}
