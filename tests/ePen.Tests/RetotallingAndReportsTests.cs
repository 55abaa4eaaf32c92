/*
 * Covers the retotalling path for a valuator whose current setting is a retotalling one, and the
 * report calls that follow a full valuation and submission. The second test builds its own
 * submission: allotment, a page visit, a page score, the PDF download and SubmitAndExit. The
 * summaries and counts it reads therefore include today's booklet alongside entries the server
 * already held.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ePen.Models;
using ePen.Models.Enums;
using ePen.Services;
using Xunit;

namespace ePen.Tests
{
    public class RetotallingAndReportsTests
    {
        [Fact]
        public async Task Retotalling_ShowsTheBookletAndItsScoresAndRecordsTheStatus()
        {
            await using var api = await TestApi.StartAsync();
            var valuator = await api.SignInAsync("VAL002", "pass002");
            var setting = valuator.CurrentSetting;
            var valuators = api.Resolve<IValuatorService>();
            var booklets = api.Resolve<IBookletService>();

            // Subject comes before examination in this call. The booklet returned carries a
            // retotalling record whose AllotedBooklet is the earlier valuation.
            var booklet = await valuators.GetBookletForRetotallingAsync(valuator.Code, setting.SubjectCode, setting.ExaminationCode, setting.ValuationTypeCode);
            // The PDF is written to a local file and its path is returned; the test compares that
            // file byte for byte with valued.pdf in the output folder.
            string pdfPath = await booklets.GetRetotallingBookletPDFAsync(setting.ExaminationCode, booklet.SubjectCode, booklet.ValuationTypeCode, booklet.BookletCode);
            var valuation = booklet.RetotallingBooklet.AllotedBooklet;
            // Scores are looked up with the keys of the earlier valuation, including that
            // valuation's own valuator code.
            var scores = await api.Resolve<IAllotedBookletService>().GetBookletsQuestionScore(valuation.BookletCode, valuation.SubjectCode, valuation.ValuationTypeCode, valuation.ValuatorCode);
            // Marking the booklet Valid with a remark reports one affected record. Per the last
            // assertion, it also leaves nothing to retotal, so the next request returns null.
            int affected = await booklets.UpdateRetotallingStatusAsync(booklet.BookletCode, booklet.SubjectCode, booklet.ValuationTypeCode, valuator.Code, RetotallingStatuses.Valid, "Total checked");

            Assert.Equal(ValuationProcessTypes.Retotalling, setting.ValuationType.ProcessType);
            Assert.Equal("B0101", booklet.BookletCode);
            Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "valued.pdf")), File.ReadAllBytes(pdfPath));
            Assert.Equal(26, scores.Sum(s => s.MarksScored));
            Assert.Equal("1", scores.First().DisplayNo);
            Assert.Equal(1, affected);
            Assert.Null(await valuators.GetBookletForRetotallingAsync(valuator.Code, setting.SubjectCode, setting.ExaminationCode, setting.ValuationTypeCode));
        }

        [Fact]
        public async Task Reports_ListExaminationsSubjectsAndCountTodaysSubmission()
        {
            await using var api = await TestApi.StartAsync();
            var valuator = await api.SignInAsync("VAL001", "pass001");
            var valuators = api.Resolve<IValuatorService>();
            await valuators.UpdateValuatorStatusAsync(valuator.Code, ValuatorStatuses.LoggedIn);
            var booklet = await valuators.GetBookletForValuationAsync(valuator.Code, "EX2026", "MATH", "V1");
            var visit = new AllotedBookletPageNavigationModel { BookletCode = booklet.BookletCode, SubjectCode = "MATH", ValuationTypeCode = "V1", PageIndex = 3, InTime = DateTime.Now };
            // AddPageNavigationAsync returns the new navigation's id, and the page score below
            // must carry that id to be tied to this visit.
            visit.PageNavigationId = await api.Resolve<IPageNavigationService>().AddPageNavigationAsync(visit);
            await api.Resolve<IPageScoreService>().SavePageScoreAsync(new AllotedBookletPageScoreModel { PageNavigationId = visit.PageNavigationId, QuestionPaperQuestionId = 2, IsAttempted = true, MarksScored = 9, UpdatedOn = DateTime.Now });
            // The booklet is marked Submitted on the model that SubmitAsync receives, with an
            // empty string and the downloaded PDF path as its other inputs.
            booklet.Status = AllotedBookletStatuses.Submitted;
            string pdfPath = await api.Resolve<IBookletService>().GetBookletPDFAsync("EX2026", "MATH", booklet.BookletCode);
            await api.Resolve<IAllotedBookletService>().SubmitAsync(booklet, string.Empty, pdfPath, BookletSubmissionTypes.SubmitAndExit);

            var examinations = await api.Resolve<IExaminationService>().GetExaminationsAsync();
            var subjects = await api.Resolve<IExaminationSubjectService>().GetExaminationSubjectsAsync("EX2026");
            // A culture that writes dates day-first with dots checks that the DateTime passed in
            // the next call still selects today's booklet.
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
            var bookletSummary = (await valuators.GetBookletScoreSummaryAsync("EX2026", "MATH", valuator.Code, DateTime.Today)).Single();
            var counts = await valuators.GetBookletsCountAsync("EX2026", "MATH", valuator.Code);

            Assert.Equal("Annual Examination 2026", examinations.Single().DisplayTitle);
            Assert.Equal(new[] { "Mathematics", "Physics" }, subjects.Select(s => s.SubjectDisplayTitle));
            Assert.Equal(booklet.BookletCode, bookletSummary.BookletCode);
            // Nine is the one page score saved above.
            Assert.Equal(9, bookletSummary.ScoreAwarded);
            Assert.Equal(1, counts.Single(c => c.ValuationDate == DateTime.Today).ValuatedBookletCount);
            // The fixed-date entry was held by the server before the test ran. Counts are kept per
            // date, so today's submission stays apart from it.
            Assert.Equal(1, counts.Single(c => c.ValuationDate == new DateTime(2026, 12, 1)).ValuatedBookletCount);
        }

        [Fact]
        public async Task Reports_AnUnknownExaminationIsReportedWithThePrefixTheServiceAdds()
        {
            await using var api = await TestApi.StartAsync();
            await api.SignInAsync("VAL001", "pass001");

            var error = await Assert.ThrowsAsync<Exception>(() => api.Resolve<IExaminationSubjectService>().GetExaminationSubjectsAsync("EX1999"));

            Assert.Equal("Errors occured. Examination EX1999 not found.", error.Message);
        }
    }
}
