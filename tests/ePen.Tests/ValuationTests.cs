/*
 * Integration tests that drive the booklet valuation workflow through services resolved from a
 * freshly started TestApi after signing in as one valuator. They cover allotting a booklet,
 * fetching its PDF, recording page visits, scores and annotations, submitting or rejecting it, and
 * saving annotation tool settings. Each test opens its own API with await using, so it is disposed
 * when the test ends. AllotAsync reads the current valuator from Globals, and every test signs in
 * before calling it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ePen.Models;
using ePen.Models.Enums;
using ePen.Services;
using Xunit;

namespace ePen.Tests
{
    public class ValuationTests
    {
        /// <summary>
        /// Asks for a booklet for the valuator in Globals.CurrentValuator, using the examination,
        /// subject and valuation type of its current setting. The Reject test treats a null result
        /// as no booklet left to allot.
        /// </summary>
        private static Task<AllotedBookletModel> AllotAsync(TestApi api)
        {
            var setting = Globals.CurrentValuator.CurrentSetting;
            return api.Resolve<IValuatorService>().GetBookletForValuationAsync(Globals.CurrentValuator.Code, setting.ExaminationCode, setting.SubjectCode, setting.ValuationTypeCode);
        }

        /// <summary>
        /// Builds a page visit keyed by the booklet's code, subject and valuation type, with InTime
        /// set to now. PageNavigationId and OutTime are left for the caller to fill after the
        /// insert.
        /// </summary>
        private static AllotedBookletPageNavigationModel Visit(AllotedBookletModel booklet, int pageIndex)
        {
            return new AllotedBookletPageNavigationModel { BookletCode = booklet.BookletCode, SubjectCode = booklet.SubjectCode, ValuationTypeCode = booklet.ValuationTypeCode, PageIndex = pageIndex, InTime = DateTime.Now };
        }

        [Fact]
        public async Task Valuation_AllotsDownloadsMarksAndSubmitsABooklet()
        {
            await using var api = await TestApi.StartAsync();
            await api.SignInAsync("VAL001", "pass001");
            var valuators = api.Resolve<IValuatorService>();
            var navigations = api.Resolve<IPageNavigationService>();
            var annotations = api.Resolve<IAnnotationService>();
            // The summary is taken before submitting so the counters can be compared by
            // difference; a total of 10 here must read 11 afterwards.
            var before = await valuators.GetValuatorValuatedBookletSummaryAsync("VAL001");

            var booklet = await AllotAsync(api);
            string pdfPath = await api.Resolve<IBookletService>().GetBookletPDFAsync(booklet.ExaminationCode, booklet.SubjectCode, booklet.BookletCode);
            var visit = Visit(booklet, 3);
            // The returned id is stored on the visit so the update below and the page score both
            // refer to this row.
            visit.PageNavigationId = await navigations.AddPageNavigationAsync(visit);
            // OutTime is exactly 45 seconds after InTime, which the TimeSpent assertion later
            // reads back as 45.
            visit.OutTime = visit.InTime.AddSeconds(45);
            int updated = await navigations.UpdatePageNavigationAsync(visit);
            // The score is attached to the page visit through its id, not to the booklet directly.
            long scoreId = await api.Resolve<IPageScoreService>().SavePageScoreAsync(new AllotedBookletPageScoreModel { PageNavigationId = visit.PageNavigationId, QuestionPaperQuestionId = 1, IsAttempted = true, MarksScored = 7, UpdatedOn = DateTime.Now });
            var annotation = new AllotedBookletAnnotationModel { BookletCode = booklet.BookletCode, SubjectCode = booklet.SubjectCode, ValuationTypeCode = booklet.ValuationTypeCode, PageIndex = 3, AnnotationCode = "<annotations />" };
            annotation.AnnotationId = await annotations.SaveAnnotationAsync(annotation);
            var savedAnnotations = await annotations.GetAnnotationsByBookletAsync(booklet.BookletCode, booklet.SubjectCode, booklet.ValuationTypeCode);
            // The status is set on the model before SubmitAsync, which receives the whole booklet
            // object.
            booklet.Status = AllotedBookletStatuses.Submitted;
            int submitted = await api.Resolve<IAllotedBookletService>().SubmitAsync(booklet, "Neat work", pdfPath, BookletSubmissionTypes.SubmitAndLoadNext);
            var after = await valuators.GetValuatorValuatedBookletSummaryAsync("VAL001");
            // After a SubmitAndLoadNext submission, the next allotment must return a different
            // booklet.
            var next = await AllotAsync(api);

            Assert.Equal(SubjectValuationStatuses.Started, booklet.ValuationBooklet.Booklet.ExamSubject.Status);
            // The score summary must list questions 1 to 5 in that order once its sections are
            // flattened.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, booklet.ScoreSummary.QPSectionScores.SelectMany(s => s.QuestionsScore).Select(q => q.QuestionPaperQuestionId));
            Assert.StartsWith("%PDF", File.ReadAllText(pdfPath));
            Assert.Equal(1, updated);
            // Single() also checks that exactly one navigation was recorded for the booklet.
            Assert.Equal(45, (await navigations.GetNavigationsAsync(booklet.BookletCode, booklet.SubjectCode, booklet.ValuationTypeCode)).Single().TimeSpent.TotalSeconds);
            Assert.Equal(scoreId, (await api.Resolve<IPageScoreService>().GetBookletPageScoresAsync(booklet.BookletCode, booklet.SubjectCode, booklet.ValuationTypeCode)).Single().PageScoreId);
            Assert.Equal(3, savedAnnotations.Single().PageIndex);
            Assert.Equal(1, submitted);
            Assert.Equal(before.TotalBookletValuated + 1, after.TotalBookletValuated);
            Assert.Equal(before.TotalBookletValuatedToday + 1, after.TotalBookletValuatedToday);
            Assert.NotEqual(booklet.BookletCode, next.BookletCode);
        }

        [Fact]
        public async Task Valuation_ResumesThePendingBookletWithTheMarksSavedSoFar()
        {
            await using var api = await TestApi.StartAsync();
            await api.SignInAsync("VAL001", "pass001");
            var booklet = await AllotAsync(api);
            var visit = Visit(booklet, 4);
            visit.PageNavigationId = await api.Resolve<IPageNavigationService>().AddPageNavigationAsync(visit);
            // Marks are saved on question 4 through a page visit, and the booklet is not
            // submitted.
            await api.Resolve<IPageScoreService>().SavePageScoreAsync(new AllotedBookletPageScoreModel { PageNavigationId = visit.PageNavigationId, QuestionPaperQuestionId = 4, IsAttempted = true, PreviousScore = 0, MarksScored = 12.5, UpdatedOn = DateTime.Now });

            // Allotting again without a submission must return the same pending booklet, with the
            // saved marks and the visit already loaded into it.
            var resumed = await AllotAsync(api);
            var question = resumed.ScoreSummary.QPSectionScores.SelectMany(s => s.QuestionsScore).Single(q => q.QuestionPaperQuestionId == 4);

            Assert.Equal(booklet.BookletCode, resumed.BookletCode);
            Assert.True(question.IsAttempted);
            Assert.Equal(12.5, question.MarksScored);
            // MaxMarks is not part of the saved score, so this value comes from the question data
            // loaded with the booklet.
            Assert.Equal(15, question.MaxMarks);
            Assert.Equal(4, resumed.PageNavigations.Single().PageIndex);
        }

        [Fact]
        public async Task Reject_ARejectedBookletIsNotHandedOutAgainAndNoBookletLeftGivesNull()
        {
            await using var api = await TestApi.StartAsync();
            await api.SignInAsync("VAL001", "pass001");
            var allotted = api.Resolve<IAllotedBookletService>();
            // A temporary file that starts with the PDF header stands in as the submission file,
            // so this test never downloads the booklet.
            string pdfPath = Path.GetTempFileName();
            File.WriteAllText(pdfPath, "%PDF-1.4");

            var rejected = await AllotAsync(api);
            rejected.Status = AllotedBookletStatuses.Rejected;
            await allotted.SubmitAsync(rejected, "Invalid Subject: answers are for Physics", pdfPath, BookletSubmissionTypes.Reject);
            var handedOut = new[] { rejected.BookletCode }.ToList();
            AllotedBookletModel next;
            // Submits each booklet it is handed until allotment returns null. If a booklet,
            // including the rejected one, came back, its code would appear twice in handedOut.
            while ((next = await AllotAsync(api)) != null)
            {
                handedOut.Add(next.BookletCode);
                next.Status = AllotedBookletStatuses.Submitted;
                await allotted.SubmitAsync(next, string.Empty, pdfPath, BookletSubmissionTypes.SubmitAndLoadNext);
            }

            // The distinct count equals the full count only when no booklet code repeats.
            Assert.Equal(handedOut.Distinct().Count(), handedOut.Count);
            // The rejected booklet plus two submitted ones makes three booklets handed out.
            Assert.Equal(3, handedOut.Count);
        }

        [Fact]
        public async Task ToolSettings_AreSavedAndReadBackInTheValuatorDetail()
        {
            await using var api = await TestApi.StartAsync();
            await api.SignInAsync("VAL001", "pass001");
            var booklet = await AllotAsync(api);
            var settings = booklet.ValuatorSetting.ValuationSettings;
            settings.FreeHandColor = -16776961;
            settings.FreeHandSize = 0.175f;
            settings.FontSize = 16;

            // A count of 1 means a single settings row was written.
            int affected = await api.Resolve<IValuatorValuationSettingService>().SaveAsync(settings);
            // The settings are read back through a fresh GetValuatorAsync call, not from the
            // object that was saved.
            var saved = (await api.Resolve<IValuatorService>().GetValuatorAsync("VAL001")).CurrentSetting.ValuationSettings;

            Assert.Equal(1, affected);
            Assert.Equal(-16776961, saved.FreeHandColor);
            Assert.Equal(0.175f, saved.FreeHandSize);
            Assert.Equal(16, saved.FontSize);
        }

        [Fact]
        public async Task Annotations_ASavedPageIsReplacedAndADeletedOneIsGone()
        {
            await using var api = await TestApi.StartAsync();
            await api.SignInAsync("VAL001", "pass001");
            var booklet = await AllotAsync(api);
            var annotations = api.Resolve<IAnnotationService>();
            var page = new AllotedBookletAnnotationModel { BookletCode = booklet.BookletCode, SubjectCode = booklet.SubjectCode, ValuationTypeCode = booklet.ValuationTypeCode, PageIndex = 5, AnnotationCode = "first" };

            // The first save assigns the id, which is kept on the model for the second save.
            page.AnnotationId = await annotations.SaveAnnotationAsync(page);
            page.AnnotationCode = "second";
            // Saving the same page again with its id must return that same id, so the row is
            // replaced, not duplicated.
            long secondId = await annotations.SaveAnnotationAsync(page);
            // Single() confirms the booklet still has only one annotation after two saves.
            var listed = (await annotations.GetAnnotationsByBookletAsync(booklet.BookletCode, booklet.SubjectCode, booklet.ValuationTypeCode)).Single();
            int deleted = await annotations.DeleteAnnotationAsync(page);

            Assert.Equal(page.AnnotationId, secondId);
            Assert.Equal("second", listed.AnnotationCode);
            Assert.Equal(1, deleted);
            Assert.Empty(await annotations.GetAnnotationsByBookletAsync(booklet.BookletCode, booklet.SubjectCode, booklet.ValuationTypeCode));
            // ThrowsAsync requires exactly Exception, not a subclass. Deleting an annotation that
            // is already gone must fail, with a message naming its id.
            var again = await Assert.ThrowsAsync<Exception>(() => annotations.DeleteAnnotationAsync(page));
            Assert.Equal("Annotation " + page.AnnotationId + " not found.", again.Message);
        }
    }
}
