/*
 * Calls the booklet endpoints of the web API. One PUT records a retotalling status, and two GETs
 * fetch a booklet PDF as base64 text and save it as a file under the temp folder. Each call sends
 * its request through APIClient, reads the whole body as text and parses it into a response
 * envelope. It throws when the envelope's Succeed is false; the HTTP status code is never checked.
 * The two download methods build a path below ePen/Downloads/exam/subject/date in the temp folder
 * and check it with IsInsideDirectory before anything is written. They return the file's full
 * path, or null when the envelope has no data.
 */
using ePen.Models;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ePen.Services
{
    /// <summary>
    /// Every request URL starts from URLPath, which is rebuilt from BaseURL and BaseVersion on each
    /// read, so a change to those inherited values applies to the next call.
    /// </summary>
    public class BookletService: BaseService, IBookletService
    {
        #region Parameters
        /// <summary>
        /// Gets the URL path
        /// </summary>
        private string URLPath => BaseURL + "/" + BaseVersion + "/Booklet";
        #endregion

        #region Methods
        #region UpdateRetotallingStatusAsync
        /// <summary>
        /// Updates the retotalling status of a booklet
        /// </summary>
        /// <param name="bookletCode">Booklet code</param>
        /// <param name="subjectCode">Subject code</param>
        /// <param name="valuationTypeCode">Valuation type code</param>
        /// <param name="valuatorCode">Valuator code</param>
        /// <param name="status">Retotalling status</param>
        /// <param name="remarks">Retotalling remarks</param>
        /// <returns>Number of records affected</returns>
        public async Task<int> UpdateRetotallingStatusAsync(
            string bookletCode, string subjectCode, string valuationTypeCode, string valuatorCode, RetotallingStatuses status, string remarks
        )
        {
            // The anonymous object's property names become the JSON keys, so renaming one here
            // changes the body the server receives.
            string jsonData = JsonConvert.SerializeObject(new
            {
                BookletCode = bookletCode,
                SubjectCode = subjectCode,
                ValuationTypeCode = valuationTypeCode,
                ValuatorCode = valuatorCode,
                Status = status,
                Remarks = remarks
            });
            var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
            // The request goes to the bare Booklet path with no codes in the URL; every identifier
            // travels in the body.
            HttpResponseMessage message = await APIClient.PutAsync(URLPath, content);
            string result = await message.Content.ReadAsStringAsync();
            APIResponse response = new APIResponse();
            try
            {
                // An empty body deserializes to null, and the fallback then carries the HTTP
                // reason phrase as its message; a body that is not JSON, such as an HTML error
                // page, ends in the catch below.
                response = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = message.ReasonPhrase };
            }
            catch (Exception)
            {
                // The raw body becomes the exception message and the parser's own exception is
                // dropped.
                throw new Exception(result);
            }
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response));

            // Data is read as the affected-record count; a null Data converts to 0.
            int affectedRecordCount = Convert.ToInt32(response.Data);
            return affectedRecordCount;
        }
        #endregion

        #region GetBookletPDFAsync
        /// <summary>
        /// Get a PDF file of a booklet
        /// </summary>
        /// <param name="examinationCode">Examination code</param>
        /// <param name="subjectCode">Subject code</param>
        /// <param name="bookletCode">Booklet code</param>
        /// <returns>Downloaded file path</returns>
        public async Task<string> GetBookletPDFAsync(string examinationCode, string subjectCode, string bookletCode)
        {
            // The path is Booklet/{exam}/{subject}/{booklet}/pdf, with the codes appended as
            // given.
            HttpResponseMessage message = await APIClient.GetAsync(URLPath + "/" + examinationCode + "/" + subjectCode + "/" + bookletCode + "/pdf");
            string result = await message.Content.ReadAsStringAsync();
            // Unlike the update above, this parse is not wrapped in try/catch, so a body that is
            // not JSON throws the serializer's own exception.
            DocumentResponse response = JsonConvert.DeserializeObject<DocumentResponse>(result) ?? new DocumentResponse { Message = message.ReasonPhrase };
            // When GetErrorMessage returns null, ?? "" gives the exception an empty message
            // instead of the default Exception text.
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response) ?? "");
            // A successful reply without Data writes no file and hands the caller null instead of
            // a path.
            if (response.Data == null)
                return null;

            // Data must be base64 text; anything else makes FromBase64String throw FormatException
            // before any folder is created.
            byte[] bytes = Convert.FromBase64String(response.Data.ToString());
            // The folder name uses the current culture's abbreviated month, for example 05Mar2024
            // on an English system, so the same day can get a different folder name under another
            // culture.
            string folderDate = DateTime.Now.ToString("ddMMMyyyy");
            // GetFullPath normalizes the root so the prefix check below compares two full paths.
            string downloadsDirectory = Path.GetFullPath(Path.Combine(Path.GetTempPath(), "ePen", "Downloads"));
            // Path.Combine drops everything before a rooted segment and GetFullPath folds '..'
            // parts, so a code such as '..\..\x' or 'C:\x' can point outside the downloads root;
            // the check below rejects that.
            string fileDirectory = Path.GetFullPath(Path.Combine(downloadsDirectory, examinationCode, subjectCode, folderDate));
            // GetFileName strips any folder part of the server's file name, and the GUID keeps
            // repeat downloads apart. For FileName 'B123' the name is 'B123_<guid>.pdf', and for
            // 'a/B123.pdf' it is 'B123.pdf_<guid>.pdf'.
            string fileName = Path.GetFileName(response.FileName.ToString()) + "_" + Guid.NewGuid().ToString() + ".pdf";
            string filePath = Path.GetFullPath(Path.Combine(fileDirectory, fileName));
            // The check runs before any folder is created or byte is written, so a rejected path
            // leaves nothing on disk.
            if (!IsInsideDirectory(downloadsDirectory, filePath))
                throw new Exception("Invalid booklet file path.");

            // CreateDirectory also creates any missing parent folders, such as ePen and Downloads
            // on first use.
            if (!Directory.Exists(fileDirectory))
                Directory.CreateDirectory(fileDirectory);
            // WriteAllBytes replaces a file of the same name if one exists.
            File.WriteAllBytes(filePath, bytes);

            return filePath;
        }
        #endregion

        #region GetRetotallingBookletPDFAsync
        /// <summary>
        /// Get a PDF file of a Retotalling booklet
        /// </summary>
        /// <param name="examinationCode">Examination code</param>
        /// <param name="subjectCode">Subject code</param>
        /// <param name="valuationTypeCode">Valuation type code</param>
        /// <param name="bookletCode">Booklet code</param>
        /// <returns>Downloaded file path</returns>
        public async Task<string> GetRetotallingBookletPDFAsync(
            string examinationCode,
            string subjectCode,
            string valuationTypeCode,
            string bookletCode
        )
        {
            // This path adds the valuation type between subject and booklet, but the file is still
            // saved to the same exam/subject/date folder that GetBookletPDFAsync uses.
            HttpResponseMessage message = await APIClient.GetAsync(URLPath + "/" + examinationCode + "/" + subjectCode + "/"
                + valuationTypeCode + "/" + bookletCode + "/pdf");
            string result = await message.Content.ReadAsStringAsync();
            DocumentResponse response = JsonConvert.DeserializeObject<DocumentResponse>(result) ?? new DocumentResponse { Message = message.ReasonPhrase };
            if (!response.Succeed)
                throw new Exception(GetErrorMessage(response) ?? "");
            if (response.Data == null)
                return null;

            // From here the steps match GetBookletPDFAsync, so a change to the save logic needs
            // making in both methods.
            byte[] bytes = Convert.FromBase64String(response.Data.ToString());
            string folderDate = DateTime.Now.ToString("ddMMMyyyy");
            string downloadsDirectory = Path.GetFullPath(Path.Combine(Path.GetTempPath(), "ePen", "Downloads"));
            string fileDirectory = Path.GetFullPath(Path.Combine(downloadsDirectory, examinationCode, subjectCode, folderDate));
            string fileName = Path.GetFileName(response.FileName.ToString()) + "_" + Guid.NewGuid().ToString() + ".pdf";
            string filePath = Path.GetFullPath(Path.Combine(fileDirectory, fileName));
            if (!IsInsideDirectory(downloadsDirectory, filePath))
                throw new Exception("Invalid booklet file path.");

            if (!Directory.Exists(fileDirectory))
                Directory.CreateDirectory(fileDirectory);
            File.WriteAllBytes(filePath, bytes);

            return filePath;
        }
        #endregion

        #region IsInsideDirectory
        /// <summary>
        /// Checks whether a full path lies below a directory
        /// </summary>
        /// <param name="directory">Full directory path</param>
        /// <param name="path">Full path to check</param>
        /// <returns>True if the path is below the directory</returns>
        private static bool IsInsideDirectory(string directory, string path)
        {
            // Trimming and then adding one separator turns 'C:\Temp\ePen\Downloads' into
            // 'C:\Temp\ePen\Downloads\'. A sibling such as 'C:\Temp\ePen\DownloadsOld\x.pdf'
            // therefore fails the test, and so does the root path itself.
            string root = directory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The comparison is ordinal and ignores case, so on a case-sensitive file system a
            // path that differs from the root only in letter case also passes.
            return path.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
        #endregion
    }
}
