// ePen API stand-in: the in-memory state behind the routes, seeded from seed.json. Every
// method runs under one lock and throws ApiException with the message the client shows.
// Not the real API server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using ePen.Models;
using ePen.Models.Enums;

namespace ePenApi
{
    public class ApiException : Exception
    {
        public ApiException(string message) : base(message) { }
    }

    /// <summary>seed.json, read with the models' own shapes.</summary>
    public class Seed
    {
        public List<ExaminationModel> Examinations { get; set; }
        public List<ValuationTypeModel> ValuationTypes { get; set; }
        public List<ExaminationSubjectModel> Subjects { get; set; }
        public List<SeedValuator> Valuators { get; set; }
        public ValuatorValuationSettingModel ValuationSetting { get; set; }
        public List<BookletModel> Booklets { get; set; }
        public List<SeedAllotment> Allotments { get; set; }
        public List<SeedRetotalling> Retotalling { get; set; }
    }

    public class SeedValuator : ValuatorModel
    {
        public string Password { get; set; }
    }

    public class SeedAllotment
    {
        public string BookletCode { get; set; }
        public string SubjectCode { get; set; }
        public string ValuationTypeCode { get; set; }
        public string ValuatorCode { get; set; }
        public string ExaminationCode { get; set; }
        public AllotedBookletStatuses Status { get; set; }
        public DateTime AllotedOn { get; set; }
        public DateTime? SubmittedOn { get; set; }
        public Dictionary<int, double> Scores { get; set; }
        /// <summary>The PDF uploaded on submission, a file beside seed.json.</summary>
        public string PDFFilePath { get; set; }
    }

    public class SeedRetotalling
    {
        public string BookletCode { get; set; }
        public string SubjectCode { get; set; }
        public string ValuationTypeCode { get; set; }
        /// <summary>The valuation type whose scores are re-totalled.</summary>
        public string ValuedUnder { get; set; }
        public RetotallingStatuses Status { get; set; }
    }

    /// <summary>A booklet allotted to a valuator, with its marks and what the submission sent.</summary>
    public class Allotment
    {
        public AllotedBookletModel Booklet { get; set; }
        public Dictionary<int, QuestionPaperQuestionScoreModel> Scores { get; } = new Dictionary<int, QuestionPaperQuestionScoreModel>();
        public DateTime? SubmittedOn { get; set; }
        public string Comments { get; set; }
        public BookletSubmissionTypes? SubmissionType { get; set; }
        public byte[] PDFFile { get; set; }

        public bool IsValuated => Booklet.Status == AllotedBookletStatuses.Submitted || Booklet.Status == AllotedBookletStatuses.Rejected;
        public double TotalMarks => Scores.Values.Sum(s => s.MarksScored);
    }

    public class Session
    {
        public string ValuatorCode { get; set; }
        public DateTime LoggedInTime { get; set; }
        public DateTime? LoggedOutTime { get; set; }
    }

    public class ApiState
    {
        private readonly object _lock = new object();
        private readonly string _baseDirectory;
        private readonly Seed _seed;
        private readonly Dictionary<string, string> _passwords;
        private readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();
        private readonly List<Allotment> _allotments = new List<Allotment>();
        private readonly List<RetotallingBookletStatusModel> _retotalling = new List<RetotallingBookletStatusModel>();
        private readonly Dictionary<string, string> _retotalledUnder = new Dictionary<string, string>();
        private readonly List<AllotedBookletPageNavigationModel> _navigations = new List<AllotedBookletPageNavigationModel>();
        private readonly List<AllotedBookletPageScoreModel> _pageScores = new List<AllotedBookletPageScoreModel>();
        private readonly List<AllotedBookletAnnotationModel> _annotations = new List<AllotedBookletAnnotationModel>();
        private readonly List<Session> _sessions = new List<Session>();
        private long _lastId;

        public ApiState(string baseDirectory)
        {
            _baseDirectory = baseDirectory;
            _seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(baseDirectory, "seed.json")));
            _passwords = _seed.Valuators.ToDictionary(v => v.Code, v => v.Password);
            foreach (var valuator in _seed.Valuators)
                foreach (var setting in valuator.Settings)
                {
                    setting.ValuatorCode = valuator.Code;
                    setting.ValuationType = _seed.ValuationTypes.Single(vt => vt.Code == setting.ValuationTypeCode);
                    setting.ValuationSettings = JsonSerializer.Deserialize<ValuatorValuationSettingModel>(JsonSerializer.Serialize(_seed.ValuationSetting));
                    setting.ValuationSettings.ValuatorCode = valuator.Code;
                    setting.ValuationSettings.SubjectCode = setting.SubjectCode;
                    setting.ValuationSettings.ValuationTypeCode = setting.ValuationTypeCode;
                    setting.ValuationSettings.ExaminationCode = setting.ExaminationCode;
                }
            foreach (var seeded in _seed.Allotments)
            {
                var allotment = new Allotment
                {
                    Booklet = new AllotedBookletModel { BookletCode = seeded.BookletCode, SubjectCode = seeded.SubjectCode, ValuationTypeCode = seeded.ValuationTypeCode, ValuatorCode = seeded.ValuatorCode, ExaminationCode = seeded.ExaminationCode, Status = seeded.Status, AllotedOn = seeded.AllotedOn },
                    SubmittedOn = seeded.SubmittedOn,
                    PDFFile = seeded.PDFFilePath == null ? null : File.ReadAllBytes(Path.Combine(baseDirectory, seeded.PDFFilePath))
                };
                foreach (var score in seeded.Scores)
                    SetScore(allotment, score.Key, true, score.Value, seeded.SubmittedOn ?? seeded.AllotedOn);
                _allotments.Add(allotment);
            }
            foreach (var seeded in _seed.Retotalling)
            {
                _retotalling.Add(new RetotallingBookletStatusModel { BookletCode = seeded.BookletCode, SubjectCode = seeded.SubjectCode, ValuationTypeCode = seeded.ValuationTypeCode, Status = seeded.Status });
                _retotalledUnder[seeded.BookletCode + "/" + seeded.SubjectCode + "/" + seeded.ValuationTypeCode] = seeded.ValuedUnder;
            }
        }

        public T Run<T>(Func<T> action)
        {
            lock (_lock) return action();
        }

        #region Account

        public APIResponseToken Authenticate(string valuatorCode, string password)
        {
            if (valuatorCode == null || !_passwords.TryGetValue(valuatorCode, out var expected) || expected != password)
                throw new ApiException("Invalid valuator code or password.");
            var valuator = FindValuator(valuatorCode);
            var token = Guid.NewGuid().ToString("N");
            _tokens[token] = valuator.Code;
            return new APIResponseToken { Id = valuator.Code, UserName = valuator.PersonalDetail?.FullName ?? valuator.Code, Email = valuator.PersonalDetail?.EmailId, UserCode = valuator.Code, ValuatorType = new[] { valuator.ValuatorType }, IsVerified = true, JWToken = token };
        }

        public bool IsValidToken(string token) => token != null && _tokens.ContainsKey(token);

        public bool ChangePassword(string valuatorCode, string password, string newPassword)
        {
            if (valuatorCode == null || !_passwords.TryGetValue(valuatorCode, out var expected) || expected != password)
                throw new ApiException("The current password is not correct.");
            if (string.IsNullOrEmpty(newPassword))
                throw new ApiException("New password cannot be empty.");
            _passwords[valuatorCode] = newPassword;
            FindValuator(valuatorCode).ShouldChangePassword = false;
            return true;
        }

        #endregion

        #region Valuator

        private SeedValuator FindValuator(string valuatorCode)
        {
            return _seed.Valuators.FirstOrDefault(v => v.Code == valuatorCode) ?? throw new ApiException("Valuator " + valuatorCode + " not found.");
        }

        public ValuatorModel GetValuator(string valuatorCode)
        {
            var valuator = _seed.Valuators.FirstOrDefault(v => v.Code == valuatorCode);
            if (valuator == null) return null;
            return new ValuatorModel
            {
                Code = valuator.Code, Status = valuator.Status, ValuatorType = valuator.ValuatorType,
                ShouldChangePassword = valuator.ShouldChangePassword, ShouldCollectPersonalDetails = valuator.ShouldCollectPersonalDetails,
                ShouldCollectBankDetails = valuator.ShouldCollectBankDetails, ShouldCollectIdentityDetails = valuator.ShouldCollectIdentityDetails,
                PersonalDetail = valuator.PersonalDetail, BankDetail = valuator.BankDetail, IdentityDetail = valuator.IdentityDetail,
                Settings = valuator.Settings
            };
        }

        /// <summary>LoggedIn opens a session; any other status closes the open one.</summary>
        public int UpdateStatus(string valuatorCode, ValuatorStatuses status)
        {
            var valuator = FindValuator(valuatorCode);
            valuator.Status = status;
            var open = _sessions.LastOrDefault(s => s.ValuatorCode == valuatorCode && s.LoggedOutTime == null);
            if (status == ValuatorStatuses.LoggedIn && open == null)
                _sessions.Add(new Session { ValuatorCode = valuatorCode, LoggedInTime = DateTime.Now });
            else if (status != ValuatorStatuses.LoggedIn && open != null)
                open.LoggedOutTime = DateTime.Now;
            return 1;
        }

        public int SaveDetail<T>(string valuatorCode, T detail, Action<SeedValuator, T> store)
        {
            store(FindValuator(valuatorCode), detail);
            return 1;
        }

        public T GetDetail<T>(string valuatorCode, Func<SeedValuator, T> read) => read(FindValuator(valuatorCode));

        public int SaveValuationSetting(ValuatorValuationSettingModel setting)
        {
            var valuatorSetting = FindValuator(setting.ValuatorCode).Settings.FirstOrDefault(s => s.SubjectCode == setting.SubjectCode && s.ValuationTypeCode == setting.ValuationTypeCode)
                ?? throw new ApiException("No valuation setting for " + setting.SubjectCode + "/" + setting.ValuationTypeCode + ".");
            setting.Setting = null;
            valuatorSetting.ValuationSettings = setting;
            return 1;
        }

        #endregion

        #region Valuation

        private ExaminationSubjectModel FindSubject(string examinationCode, string subjectCode)
        {
            return _seed.Subjects.FirstOrDefault(s => s.ExaminationCode == examinationCode && s.SubjectCode == subjectCode) ?? throw new ApiException("Subject " + subjectCode + " is not part of examination " + examinationCode + ".");
        }

        private Allotment FindAllotment(string bookletCode, string subjectCode, string valuationTypeCode)
        {
            return _allotments.FirstOrDefault(a => a.Booklet.BookletCode == bookletCode && a.Booklet.SubjectCode == subjectCode && a.Booklet.ValuationTypeCode == valuationTypeCode)
                ?? throw new ApiException("Booklet " + bookletCode + " is not allotted for " + subjectCode + "/" + valuationTypeCode + ".");
        }

        /// <summary>
        /// Resumes the valuator's pending booklet for the subject and valuation type, else allots
        /// the next booklet of the subject that nobody holds under that type; null when none is left.
        /// </summary>
        public AllotedBookletModel AllotBooklet(string valuatorCode, string examinationCode, string subjectCode, string valuationTypeCode)
        {
            var valuator = FindValuator(valuatorCode);
            var subject = FindSubject(examinationCode, subjectCode);
            var setting = valuator.Settings.FirstOrDefault(s => s.SubjectCode == subjectCode && s.ValuationTypeCode == valuationTypeCode)
                ?? throw new ApiException("Valuator " + valuatorCode + " has no setting for " + subjectCode + "/" + valuationTypeCode + ".");
            var allotment = _allotments.FirstOrDefault(a => a.Booklet.ValuatorCode == valuatorCode && a.Booklet.SubjectCode == subjectCode && a.Booklet.ValuationTypeCode == valuationTypeCode && a.Booklet.Status == AllotedBookletStatuses.Pending);
            if (allotment == null)
            {
                var booklet = _seed.Booklets.FirstOrDefault(b => b.ExaminationCode == examinationCode && b.SubjectCode == subjectCode
                    && !_allotments.Any(a => a.Booklet.BookletCode == b.Code && a.Booklet.SubjectCode == subjectCode && a.Booklet.ValuationTypeCode == valuationTypeCode));
                if (booklet == null) return null;
                allotment = new Allotment { Booklet = new AllotedBookletModel { BookletCode = booklet.Code, SubjectCode = subjectCode, ValuationTypeCode = valuationTypeCode, ValuatorCode = valuatorCode, ExaminationCode = examinationCode, IPAddress = string.Empty, AllotedOn = DateTime.Now, Status = AllotedBookletStatuses.Pending } };
                _allotments.Add(allotment);
            }

            var result = allotment.Booklet;
            result.ValuationBooklet = new ValuationBookletModel
            {
                BookletCode = result.BookletCode, SubjectCode = subjectCode, ValuationTypeCode = valuationTypeCode, ValuationStatus = BookletValuationStatuses.Alloted,
                Booklet = new BookletModel
                {
                    Code = result.BookletCode, SubjectCode = subjectCode, ExaminationCode = examinationCode,
                    ExamSubject = new ExaminationSubjectModel { ExaminationCode = examinationCode, SubjectCode = subjectCode, ReportTitle = subject.ReportTitle, MinimumSubmissionTime = subject.MinimumSubmissionTime, Status = subject.Status }
                }
            };
            result.ScoreSummary = new AllotedBookletScoreSummaryModel
            {
                BookletCode = result.BookletCode, SubjectCode = subjectCode, ValuationTypeCode = valuationTypeCode,
                TotalQuestionsAttempted = allotment.Scores.Values.Count(s => s.IsAttempted), TotalMarksScored = allotment.TotalMarks,
                QPSectionScores = (subject.QP?.QPSections ?? new List<QuestionPaperSectionModel>()).Select(section =>
                {
                    var scores = section.QPQuestions.Select(q => QuestionScore(allotment, subject, q.QuestionPaperQuestionId)).ToList();
                    return new QuestionPaperSectionScoreSummaryModel
                    {
                        BookletCode = result.BookletCode, SubjectCode = subjectCode, ValuationTypeCode = valuationTypeCode, QuestionPaperSectionId = section.QuestionPaperSectionId,
                        QuestionsAttempted = scores.Count(s => s.IsAttempted), TotalMarksScored = scores.Sum(s => s.MarksScored),
                        QPSection = Section(section), QuestionsScore = scores
                    };
                }).ToList()
            };
            result.PageNavigations = _navigations.Where(n => n.BookletCode == result.BookletCode && n.SubjectCode == subjectCode && n.ValuationTypeCode == valuationTypeCode).ToList();
            result.ValuatorSetting = setting;
            return result;
        }

        private static QuestionPaperSectionModel Section(QuestionPaperSectionModel section)
        {
            return new QuestionPaperSectionModel
            {
                QuestionPaperSectionId = section.QuestionPaperSectionId, OrderIndex = section.OrderIndex, DisplayTitle = section.DisplayTitle, Title = section.Title,
                NoOfQuestionsAnswerable = section.NoOfQuestionsAnswerable, TotalMarks = section.TotalMarks, SectionType = section.SectionType,
                ExaminationCode = section.ExaminationCode, SubjectCode = section.SubjectCode, ParentSectionId = section.ParentSectionId
            };
        }

        /// <summary>The question's saved score in the allotment, or an unattempted one.</summary>
        private static QuestionPaperQuestionScoreModel QuestionScore(Allotment allotment, ExaminationSubjectModel subject, int questionId)
        {
            var section = subject.QP.QPSections.First(s => s.QPQuestions.Any(q => q.QuestionPaperQuestionId == questionId));
            var question = section.QPQuestions.First(q => q.QuestionPaperQuestionId == questionId);
            allotment.Scores.TryGetValue(questionId, out var saved);
            return new QuestionPaperQuestionScoreModel
            {
                QuestionPaperQuestionId = questionId, QuestionPaperSectionId = section.QuestionPaperSectionId,
                BookletCode = allotment.Booklet.BookletCode, SubjectCode = allotment.Booklet.SubjectCode, ValuationTypeCode = allotment.Booklet.ValuationTypeCode, ValuatorCode = allotment.Booklet.ValuatorCode,
                IsAttempted = saved?.IsAttempted ?? false, MarksScored = saved?.MarksScored ?? 0, IsConsideredForTotal = saved?.IsAttempted ?? false,
                PageIndex = saved?.PageIndex ?? 0, ScoredTime = saved?.ScoredTime ?? default, UpdatedOn = saved?.UpdatedOn ?? default,
                QPQuestion = new QuestionPaperQuestionModel
                {
                    QuestionPaperQuestionId = questionId, OrderIndex = question.OrderIndex, DisplayTitle = question.DisplayTitle, DisplayText = question.DisplayText, AnswerHints = question.AnswerHints,
                    MaxMarks = question.MaxMarks, QuestionPaperSectionId = section.QuestionPaperSectionId, QPSection = Section(section), Scores = new List<QuestionPaperQuestionScoreModel>()
                }
            };
        }

        private void SetScore(Allotment allotment, int questionId, bool isAttempted, double marksScored, DateTime scoredTime, int pageIndex = 0)
        {
            allotment.Scores[questionId] = new QuestionPaperQuestionScoreModel { QuestionPaperQuestionId = questionId, IsAttempted = isAttempted, MarksScored = marksScored, ScoredTime = scoredTime, UpdatedOn = scoredTime, PageIndex = pageIndex };
        }

        public IEnumerable<QuestionPaperQuestionScoreModel> GetQuestionScores(string bookletCode, string subjectCode, string valuationTypeCode, string valuatorCode)
        {
            var allotment = FindAllotment(bookletCode, subjectCode, valuationTypeCode);
            if (allotment.Booklet.ValuatorCode != valuatorCode)
                throw new ApiException("Booklet " + bookletCode + " was not valuated by " + valuatorCode + ".");
            var subject = FindSubject(allotment.Booklet.ExaminationCode, subjectCode);
            return subject.QP.QPSections.SelectMany(s => s.QPQuestions).Select(q => QuestionScore(allotment, subject, q.QuestionPaperQuestionId)).ToList();
        }

        /// <summary>The booklet's PDF file name and bytes, for a booklet of that examination and subject.</summary>
        public (string FileName, byte[] Content) GetBookletPDF(string examinationCode, string subjectCode, string bookletCode)
        {
            var booklet = _seed.Booklets.FirstOrDefault(b => b.ExaminationCode == examinationCode && b.SubjectCode == subjectCode && b.Code == bookletCode)
                ?? throw new ApiException("Booklet " + bookletCode + " not found.");
            return (booklet.Code, File.ReadAllBytes(Path.Combine(_baseDirectory, booklet.FilePath)));
        }

        /// <summary>
        /// The valued copy of a booklet waiting for re-totalling under that valuation type: the PDF
        /// uploaded when it was submitted under the valuation type it is re-totalled from.
        /// </summary>
        public (string FileName, byte[] Content) GetRetotallingBookletPDF(string examinationCode, string subjectCode, string valuationTypeCode, string bookletCode)
        {
            if (!_retotalledUnder.TryGetValue(bookletCode + "/" + subjectCode + "/" + valuationTypeCode, out var valuedUnder))
                throw new ApiException("Booklet " + bookletCode + " is not waiting for re-totalling.");
            var allotment = FindAllotment(bookletCode, subjectCode, valuedUnder);
            if (allotment.Booklet.ExaminationCode != examinationCode || allotment.PDFFile == null)
                throw new ApiException("Booklet " + bookletCode + " has no valued copy.");
            return (bookletCode, allotment.PDFFile);
        }

        /// <summary>Stores a submission or rejection: status, comments, type and uploaded PDF.</summary>
        public int Submit(SubmissionRequest submission)
        {
            var allotment = FindAllotment(submission.BookletCode, submission.SubjectCode, submission.ValuationTypeCode);
            if (allotment.Booklet.ValuatorCode != submission.ValuatorCode)
                throw new ApiException("Booklet " + submission.BookletCode + " is allotted to another valuator.");
            if (allotment.IsValuated)
                throw new ApiException("Booklet " + submission.BookletCode + " has already been " + allotment.Booklet.Status.ToString().ToLower() + ".");
            if (submission.Status != AllotedBookletStatuses.Submitted && submission.Status != AllotedBookletStatuses.Rejected)
                throw new ApiException("A booklet can only be submitted or rejected.");
            allotment.Booklet.Status = submission.Status;
            allotment.SubmittedOn = DateTime.Now;
            allotment.Comments = submission.Comments;
            allotment.SubmissionType = submission.SubmissionType ?? (submission.Status == AllotedBookletStatuses.Rejected ? BookletSubmissionTypes.Reject : BookletSubmissionTypes.SubmitAndLoadNext);
            allotment.PDFFile = string.IsNullOrEmpty(submission.PDFFile) ? null : Convert.FromBase64String(submission.PDFFile);
            return 1;
        }

        public vwValuatorValuatedBookletSummaryModel GetValuatedBookletSummary(string valuatorCode)
        {
            FindValuator(valuatorCode);
            var valuated = _allotments.Where(a => a.Booklet.ValuatorCode == valuatorCode && a.IsValuated).ToList();
            return new vwValuatorValuatedBookletSummaryModel { TotalBookletValuated = valuated.Count, TotalBookletValuatedToday = valuated.Count(a => a.SubmittedOn?.Date == DateTime.Today) };
        }

        #endregion

        #region Pages

        public long AddNavigation(AllotedBookletPageNavigationModel navigation)
        {
            FindAllotment(navigation.BookletCode, navigation.SubjectCode, navigation.ValuationTypeCode);
            navigation.PageNavigationId = ++_lastId;
            navigation.PageScores = null;
            navigation.AllotedBooklet = null;
            _navigations.Add(navigation);
            return navigation.PageNavigationId;
        }

        public int UpdateNavigation(AllotedBookletPageNavigationModel navigation)
        {
            var index = _navigations.FindIndex(n => n.PageNavigationId == navigation.PageNavigationId);
            if (index < 0) throw new ApiException("Page navigation " + navigation.PageNavigationId + " not found.");
            navigation.PageScores = null;
            navigation.AllotedBooklet = null;
            _navigations[index] = navigation;
            return 1;
        }

        public IEnumerable<AllotedBookletPageNavigationModel> GetNavigations(string bookletCode, string subjectCode, string valuationTypeCode)
        {
            return _navigations.Where(n => n.BookletCode == bookletCode && n.SubjectCode == subjectCode && n.ValuationTypeCode == valuationTypeCode).ToList();
        }

        /// <summary>Stores the page score and makes it the question's mark in the booklet.</summary>
        public long AddPageScore(AllotedBookletPageScoreModel score)
        {
            var navigation = _navigations.FirstOrDefault(n => n.PageNavigationId == score.PageNavigationId) ?? throw new ApiException("Page navigation " + score.PageNavigationId + " not found.");
            var allotment = FindAllotment(navigation.BookletCode, navigation.SubjectCode, navigation.ValuationTypeCode);
            var question = FindSubject(allotment.Booklet.ExaminationCode, allotment.Booklet.SubjectCode).QP.QPSections.SelectMany(s => s.QPQuestions).FirstOrDefault(q => q.QuestionPaperQuestionId == score.QuestionPaperQuestionId)
                ?? throw new ApiException("Question " + score.QuestionPaperQuestionId + " is not in the question paper.");
            if (score.MarksScored < 0 || score.MarksScored > question.MaxMarks)
                throw new ApiException("Marks for question " + question.DisplayTitle + " must be between 0 and " + question.MaxMarks + ".");
            score.PageScoreId = ++_lastId;
            score.PageNavigation = null;
            score.QPQuestion = null;
            _pageScores.Add(score);
            SetScore(allotment, score.QuestionPaperQuestionId, score.IsAttempted, score.MarksScored, score.UpdatedOn, navigation.PageIndex);
            return score.PageScoreId;
        }

        public IEnumerable<AllotedBookletPageScoreModel> GetPageScores(string bookletCode, string subjectCode, string valuationTypeCode)
        {
            var navigationIds = GetNavigations(bookletCode, subjectCode, valuationTypeCode).Select(n => n.PageNavigationId).ToHashSet();
            return _pageScores.Where(s => navigationIds.Contains(s.PageNavigationId)).ToList();
        }

        /// <summary>One record per page: a save replaces the page's annotations.</summary>
        public long SaveAnnotation(AllotedBookletAnnotationModel annotation)
        {
            FindAllotment(annotation.BookletCode, annotation.SubjectCode, annotation.ValuationTypeCode);
            var saved = _annotations.FirstOrDefault(a => a.BookletCode == annotation.BookletCode && a.SubjectCode == annotation.SubjectCode && a.ValuationTypeCode == annotation.ValuationTypeCode && a.PageIndex == annotation.PageIndex);
            annotation.AnnotationId = saved?.AnnotationId ?? ++_lastId;
            if (saved != null) _annotations.Remove(saved);
            _annotations.Add(annotation);
            return annotation.AnnotationId;
        }

        public int DeleteAnnotation(long annotationId)
        {
            if (_annotations.RemoveAll(a => a.AnnotationId == annotationId) == 0)
                throw new ApiException("Annotation " + annotationId + " not found.");
            return 1;
        }

        public IEnumerable<AllotedBookletAnnotationModel> GetAnnotations(string bookletCode, string subjectCode, string valuationTypeCode)
        {
            return _annotations.Where(a => a.BookletCode == bookletCode && a.SubjectCode == subjectCode && a.ValuationTypeCode == valuationTypeCode).OrderBy(a => a.PageIndex).ToList();
        }

        #endregion

        #region Re-totalling

        /// <summary>
        /// The valuator's re-totalling booklet not yet submitted, else the next one nobody holds;
        /// null when none is waiting.
        /// </summary>
        public RetotallingBookletStatusModel GetBookletForRetotalling(string valuatorCode, string subjectCode, string examinationCode, string valuationTypeCode)
        {
            FindValuator(valuatorCode);
            FindSubject(examinationCode, subjectCode);
            var waiting = _retotalling.Where(r => r.SubjectCode == subjectCode && r.ValuationTypeCode == valuationTypeCode && (r.Status ?? RetotallingStatuses.NotSubmitted) == RetotallingStatuses.NotSubmitted).ToList();
            var booklet = waiting.FirstOrDefault(r => r.ValuatorCode == valuatorCode) ?? waiting.FirstOrDefault(r => r.ValuatorCode == null);
            if (booklet == null) return null;
            if (booklet.ValuatorCode == null)
            {
                booklet.ValuatorCode = valuatorCode;
                booklet.AllotedOn = DateTime.Now;
            }
            var valuation = FindAllotment(booklet.BookletCode, booklet.SubjectCode, _retotalledUnder[booklet.BookletCode + "/" + booklet.SubjectCode + "/" + booklet.ValuationTypeCode]).Booklet;
            return new RetotallingBookletStatusModel
            {
                BookletCode = booklet.BookletCode, SubjectCode = booklet.SubjectCode, ValuationTypeCode = booklet.ValuationTypeCode, ValuatorCode = booklet.ValuatorCode,
                AllotedOn = booklet.AllotedOn, Status = booklet.Status, Remarks = booklet.Remarks, SubmittedOn = booklet.SubmittedOn,
                RetotallingBooklet = new RetotallingBookletModel
                {
                    BookletCode = booklet.BookletCode, SubjectCode = booklet.SubjectCode, ValuationTypeCode = booklet.ValuationTypeCode, BookletStatus = BookletStatuses.Alloted,
                    AllotedBooklet = new AllotedBookletModel { BookletCode = valuation.BookletCode, SubjectCode = valuation.SubjectCode, ValuationTypeCode = valuation.ValuationTypeCode, ValuatorCode = valuation.ValuatorCode, ExaminationCode = valuation.ExaminationCode, AllotedOn = valuation.AllotedOn, Status = valuation.Status }
                }
            };
        }

        public int UpdateRetotallingStatus(RetotallingBookletStatusModel request)
        {
            var booklet = _retotalling.FirstOrDefault(r => r.BookletCode == request.BookletCode && r.SubjectCode == request.SubjectCode && r.ValuationTypeCode == request.ValuationTypeCode)
                ?? throw new ApiException("Booklet " + request.BookletCode + " is not waiting for re-totalling.");
            if (booklet.ValuatorCode != request.ValuatorCode)
                throw new ApiException("Booklet " + request.BookletCode + " is allotted to another valuator.");
            if ((request.Status ?? RetotallingStatuses.NotSubmitted) == RetotallingStatuses.NotSubmitted)
                throw new ApiException("The re-totalling status must be Valid or Invalid.");
            booklet.Status = request.Status;
            booklet.Remarks = request.Remarks;
            booklet.SubmittedOn = DateTime.Now;
            return 1;
        }

        #endregion

        #region Examinations and reports

        public IEnumerable<ExaminationModel> GetExaminations() => _seed.Examinations;

        public IEnumerable<vwExaminationSubjectModel> GetRelatedSubjects(string examinationCode)
        {
            var examination = _seed.Examinations.FirstOrDefault(e => e.Code == examinationCode) ?? throw new ApiException("Examination " + examinationCode + " not found.");
            return _seed.Subjects.Where(s => s.ExaminationCode == examinationCode).Select(s => new vwExaminationSubjectModel
            {
                ExaminationCode = examination.Code, ExaminationDisplayTitle = examination.DisplayTitle, ExaminationTitle = examination.Title, ExaminationValuationMode = examination.ValuationMode.ToString(),
                SubjectCode = s.SubjectCode, SubjectDisplayTitle = s.Subject.DisplayTitle, SubjectTitle = s.Subject.Title
            }).ToList();
        }

        /// <summary>The booklets the valuator submitted or rejected in the subject; callers check the codes first.</summary>
        private List<Allotment> Valuated(string valuatorCode, string subjectCode, string examinationCode)
        {
            return _allotments.Where(a => a.Booklet.ValuatorCode == valuatorCode && a.Booklet.SubjectCode == subjectCode && a.Booklet.ExaminationCode == examinationCode && a.IsValuated).ToList();
        }

        public IEnumerable<vwBookletScoreSummaryModel> GetBookletScoreSummary(string valuatorCode, string valuationDate, string subjectCode, string examinationCode)
        {
            if (!DateTime.TryParseExact(valuationDate, "dd-MMM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                throw new ApiException("Invalid valuation date " + valuationDate + ".");
            var valuator = FindValuator(valuatorCode);
            var subject = FindSubject(examinationCode, subjectCode);
            var examination = _seed.Examinations.First(e => e.Code == examinationCode);
            return Valuated(valuatorCode, subjectCode, examinationCode).Where(a => a.SubmittedOn?.Date == date.Date).OrderBy(a => a.SubmittedOn).Select((a, index) => new vwBookletScoreSummaryModel
            {
                BookletSummaryReportTitle = examination.ReportTitle, BookletSummarySubTitle1 = subject.ReportTitle, BookletSummarySubTitle2 = "Daily Booklet Summary",
                ValuatorCode = valuatorCode, ValuatorName = valuator.PersonalDetail?.FullName, ValuationDate = date.Date, SNo = index + 1,
                BookletCode = a.Booklet.BookletCode, ScoreAwarded = a.TotalMarks, AllotedOn = a.Booklet.AllotedOn, SubmittedOn = a.SubmittedOn.Value
            }).ToList();
        }

        /// <summary>One row per day with a session or a valuated booklet: first login, last logout, count.</summary>
        public IEnumerable<vwValuatorDailyBookletsCountModel> GetBookletsCount(string valuatorCode, string subjectCode, string examinationCode)
        {
            var valuator = FindValuator(valuatorCode);
            FindSubject(examinationCode, subjectCode);
            var examination = _seed.Examinations.First(e => e.Code == examinationCode);
            var valuated = Valuated(valuatorCode, subjectCode, examinationCode);
            var sessions = _sessions.Where(s => s.ValuatorCode == valuatorCode).ToList();
            return valuated.Select(a => a.SubmittedOn.Value.Date).Concat(sessions.Select(s => s.LoggedInTime.Date)).Distinct().OrderBy(d => d).Select(day =>
            {
                var daySessions = sessions.Where(s => s.LoggedInTime.Date == day).ToList();
                return new vwValuatorDailyBookletsCountModel
                {
                    ReportTitle = examination.ReportTitle, ValuatorCode = valuatorCode, ValuatorName = valuator.PersonalDetail?.FullName, ValuationDate = day,
                    LoggedInTime = daySessions.Select(s => s.LoggedInTime).DefaultIfEmpty().Min(),
                    LoggedOutTime = daySessions.Select(s => s.LoggedOutTime ?? default).DefaultIfEmpty().Max(),
                    ValuatedBookletCount = valuated.Count(a => a.SubmittedOn.Value.Date == day)
                };
            }).ToList();
        }

        #endregion
    }

    /// <summary>The body of a submission or a rejection; other members of the body are ignored.</summary>
    public class SubmissionRequest
    {
        public string BookletCode { get; set; }
        public string SubjectCode { get; set; }
        public string ValuationTypeCode { get; set; }
        public string ValuatorCode { get; set; }
        public string Comments { get; set; }
        public BookletSubmissionTypes? SubmissionType { get; set; }
        public AllotedBookletStatuses Status { get; set; }
        public string PDFFile { get; set; }
    }
}
