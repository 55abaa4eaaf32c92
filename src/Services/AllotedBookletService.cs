/*
 * Sends booklet valuation results to the AllotedBooklet endpoint and reads per-question scores
 * back. SubmitAsync loads a PDF from disk and embeds it as Base64 alongside the booklet's
 * identifying fields, while RejectAsync posts the booklet model as it is. Both return the
 * affected-record count taken from the response envelope. GetBookletsQuestionScore addresses one
 * booklet by four path segments.
 */
using ePen.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ePen.Services
{
    public class AllotedBookletService : BaseService, IAllotedBookletService
    {

        private string URLPath
        {
            get
            {
                return BaseURL + "/" + BaseVersion + "/AllotedBooklet";
            }
        }

        public async Task<int> SubmitAsync(AllotedBookletModel booklet, string comments, string bookletPath, BookletSubmissionTypes submissionType)
        {
            FileStream fs;
            BinaryReader br;
            // A missing or locked file throws here, before any request is sent.
            fs = new FileStream(bookletPath, FileMode.Open, FileAccess.Read);
            br = new BinaryReader(fs);
            long numBytes = new FileInfo(bookletPath).Length;
            // The whole file is held in memory before it is encoded.
            byte[] buff = br.ReadBytes((int)numBytes);
            fs.Close();
            
            // Only the fields listed here are sent, and SubmittedOn is always empty. Base64 grows
            // the payload by a third, so a 300,000-byte PDF becomes a 400,000-character PDFFile
            // string.
            var jsonData = JsonConvert.SerializeObject(
                new
                {
                    BookletCode = booklet.BookletCode,
                    ValuatorCode = booklet.ValuatorCode,
                    ValuationTypeCode = booklet.ValuationTypeCode,
                    SubjectCode = booklet.SubjectCode,
                    ExaminationCode = booklet.ExaminationCode,
                    IPAddress = booklet.IPAddress,
                    AllotedOn = booklet.AllotedOn,
                    SubmittedOn = string.Empty,
                    Comments = comments,
                    SubmissionType = submissionType,
                    Status = booklet.Status,
                    PDFFile = Convert.ToBase64String(buff)
                });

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

            int affectedRecordsCount = Convert.ToInt32(data.Data);

            return affectedRecordsCount;

        }
        public async Task<int> RejectAsync(AllotedBookletModel booklet)
        {
            // Unlike SubmitAsync, the whole model is serialized and posted to the same URL, with
            // no file attached.
            var jsonData = JsonConvert.SerializeObject(booklet);

            var content = new StringContent(jsonData, Encoding.UTF8, "application/json");

            var response = await APIClient.PostAsync(URLPath, content);

            var result = await response.Content.ReadAsStringAsync();

            // With no try/catch here, a non-JSON body surfaces as Json.NET's own parse exception
            // rather than as one carrying the raw body.
            var data = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = response.ReasonPhrase };

            if (!data.Succeed) throw new Exception(GetErrorMessage(data));

            int affectedRecordsCount = Convert.ToInt32(data.Data);

            return affectedRecordsCount;

        }

        public async Task<IEnumerable<QuestionPaperQuestionScoreModel>> GetBookletsQuestionScore(string bookletCode, string subjectCode, string valuationTypeCode, string valuatorCode)
        {
            // The codes are joined as path segments without escaping, so B1, S2, V and X give
            // BaseURL/v1/AllotedBooklet/B1/S2/V/X.
            var response = await APIClient.GetAsync(URLPath + "/" + bookletCode + "/" + subjectCode + "/" + valuationTypeCode + "/" + valuatorCode);

            var result = await response.Content.ReadAsStringAsync();

            var data = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = response.ReasonPhrase };

            if (!data.Succeed) throw new Exception(GetErrorMessage(data));

            // A successful response with no data returns null, not an empty sequence, so callers
            // must check for null.
            if (data.Data == null) return null;

            var bookletQuestionScores = JsonConvert.DeserializeObject<IEnumerable<QuestionPaperQuestionScoreModel>>(data.Data.ToString());

            return bookletQuestionScores;
        }

    }
}
