/*
 * Pins down rules inside the client services rather than on the server. These are how an error
 * envelope becomes exception text, how a body that is not JSON surfaces, where a downloaded
 * booklet may be written, and which setting a valuator reports as current. Two tests use a server
 * that sends the same fixed body to every request, so any refusal they see comes from the client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ePen.Models;
using ePen.Services;
using Newtonsoft.Json;
using Xunit;

namespace ePen.Tests
{
    public class ServiceRulesTests
    {
        /// <summary>Reaches BaseService.GetErrorMessage as every service does.</summary>
        private class ErrorMessageReader : BaseService
        {
            /// <summary>
            /// Exposes the protected GetErrorMessage so it can be called without a request.
            /// </summary>
            public string Read(BaseResponse response) => GetErrorMessage(response);
        }

        [Fact]
        public void GetErrorMessage_UsesTheMessageOnlyWithoutErrorsAndJoinsErrorsWithoutSeparator()
        {
            var reader = new ErrorMessageReader();

            Assert.Equal("Booklet not found.", reader.Read(new APIResponse { Message = "Booklet not found." }));
            // When Errors is present, the Message is dropped and the entries are joined as they
            // are, so "a" and "b" give "ab".
            Assert.Equal("ab", reader.Read(new APIResponse { Message = "ignored", Errors = new List<string> { "a", "b" } }));
            // An empty envelope yields the empty string, not null.
            Assert.Equal(string.Empty, reader.Read(new APIResponse()));
        }

        [Fact]
        public async Task ABodyThatIsNotJson_IsTheExceptionTextWhereTheServiceCatchesIt()
        {
            await using var api = await TestApi.StartAnsweringAsync("<html>Service Unavailable</html>");

            // LoginAsync catches the parse failure and throws an Exception whose message is the
            // raw body. GetBookletForValuationAsync instead lets the JSON exception, or a subclass
            // of it, escape.
            var caught = await Assert.ThrowsAsync<Exception>(() => api.Resolve<IAccountService>().LoginAsync("VAL001", "PASS001"));
            await Assert.ThrowsAnyAsync<JsonException>(() => api.Resolve<IValuatorService>().GetBookletForValuationAsync("VAL001", "EX2026", "MATH", "V1"));

            Assert.Equal("<html>Service Unavailable</html>", caught.Message);
        }

        [Fact]
        public async Task BookletDownload_StaysInsideTheDownloadsFolder()
        {
            var reply = new DocumentResponse { Succeed = true, FileName = "../../escaped", Data = Convert.ToBase64String(new byte[] { 37, 80, 68, 70 }) };
            await using var api = await TestApi.StartAnsweringAsync(JsonConvert.SerializeObject(reply));
            var booklets = api.Resolve<IBookletService>();
            // The trailing separator stops StartsWith from also matching a sibling folder whose
            // name merely begins with Downloads.
            string downloads = Path.GetFullPath(Path.Combine(Path.GetTempPath(), "ePen", "Downloads")) + Path.DirectorySeparatorChar;

            string path = await booklets.GetBookletPDFAsync("EX2026", "MATH", "B0001");
            // The examination and subject codes end up in the local path. Two ".." codes are
            // refused with this message even though the server answers success to everything.
            var climbing = await Assert.ThrowsAsync<Exception>(() => booklets.GetBookletPDFAsync("..", "..", "B0001"));

            Assert.StartsWith(downloads, path);
            // Only the last segment of the server's file name survives, followed by an underscore
            // and more text.
            Assert.StartsWith("escaped_", Path.GetFileName(path));
            Assert.Equal("Invalid booklet file path.", climbing.Message);
        }

        [Fact]
        public void CurrentSetting_IsTheOnlySettingElseTheChosenOne()
        {
            var only = new ValuatorSettingModel { ValuationTypeCode = "V1" };
            var other = new ValuatorSettingModel { ValuationTypeCode = "RT" };

            var single = new ValuatorModel { Settings = new List<ValuatorSettingModel> { only }, CurrentSetting = other };
            var several = new ValuatorModel { Settings = new List<ValuatorSettingModel> { only, other }, CurrentSetting = other };

            // With a single setting, CurrentSetting returns that entry whatever was assigned; with
            // several, it returns the assigned one. Both checks compare by reference.
            Assert.Same(only, single.CurrentSetting);
            Assert.Same(other, several.CurrentSetting);
        }
    }
}
