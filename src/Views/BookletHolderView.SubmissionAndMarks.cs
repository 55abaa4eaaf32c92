/*
 * Drives the end of a booklet's valuation in the booklet viewer: checking the marks, submitting or
 * rejecting, then loading the next booklet or closing the main window. Marks live in two places,
 * the section and question grids and text annotations on the booklet pages tagged with the
 * question id, so several methods walk every page's annotations and match them by Tag. Each submit
 * path commits the grid edit, disables the submit page, asks the valuator to confirm, stops the
 * time counter and only then saves. Two timers share this class: a one-second counter of time
 * spent on the booklet and an auto-scroller. The rest handles grid events, mouse-wheel paging and
 * column widths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using ePen.Models;
using ePen.Models.Enums;
using Autofac;
using ePen.Helpers;
using GdPicture14;
using GdPicture14.Annotations;

namespace ePen.Views
{
	/// <summary>
	/// Interaction logic for BookletHolderView.xaml
	/// </summary>
	public partial class BookletHolderView : UserControl
	{
		/// <summary>
		/// Asks for the rejection reasons in a pop-up; returns true when the valuator cancelled,
		/// and otherwise sets the comments to the ticked and typed reasons.
		/// </summary>
		private bool UpdateBookletRejectionReason(ref string comments)
		{
			var rejectionReasonView = Bootstrapper.Container.Resolve<UpdateBookletRejectionReasonView>();
			Globals.LoadPopupWindow(rejectionReasonView, Window.GetWindow(this), "Rejection Reason", 300, 450);
			comments = rejectionReasonView.Comments;
			return !rejectionReasonView.IsSaved;
		}

		/// <summary>
		/// Stops the counter itself only for a rejection; both outcomes go to SaveValuationAsync,
		/// which gets Submitted when isValid is true and Rejected otherwise.
		/// </summary>
		private async Task<int> SubmitAsync(bool isValid, string comments, BookletSubmissionTypes submissionType)
		{
			if (!isValid)
				StopTimer();

			if (isValid)
			{
				return await SaveValuationAsync(AllotedBookletStatuses.Submitted, comments, submissionType);
			}
			else
			{
				return await SaveValuationAsync(AllotedBookletStatuses.Rejected, comments, submissionType);
			}
		}

		private bool IsAutomatedDrawingTallied()
		{
			int numberOfTags = 0;
			Annotation annotation;
			// Selecting pages in the annotation manager moves the viewer off the page being read,
			// so the page is kept here and shown again after the count.
			int currentPageIndex = gdvwBooklet.CurrentPage;
			for (int pageIndex = 1; pageIndex <= gdvwBooklet.PageCount; pageIndex++)
			{
				gdvwBooklet.GetAnnotationManager().SelectPage(pageIndex);
				for (int index = 0; index < gdvwBooklet.GetAnnotationManager().GetAnnotationCount(); index++)
				{
					annotation = gdvwBooklet.GetAnnotationManager().GetAnnotationFromIdx(index);
					if (!string.IsNullOrEmpty(annotation.Tag))
					{
						numberOfTags++;
					}
				}
			}

			gdvwBooklet.Redraw();
			RefreshThumbBackgroundColor();
			gdvwBooklet.DisplayPage(currentPageIndex);

			// Only annotations with a non-empty Tag are counted. Score notes are tagged with their
			// question id, so untagged drawings never count; each attempted question needs one.
			var sections = (IEnumerable<QuestionPaperSectionScoreSummaryModel>)dgdcScoringMarks.ItemsSource;
			// Example: three attempted questions with three tagged score notes gives true; a
			// fourth tagged note, or one missing, gives false.
			return (numberOfTags == sections.SelectMany(qpss => qpss.QuestionsScore).Count(qs => qs.IsAttempted));
		}

		private bool IsAllQuestionsMarked()
		{
			var sections = (IEnumerable<QuestionPaperSectionScoreSummaryModel>)dgdcScoringMarks.ItemsSource;
			// Both sides must match exactly: sections answering 2 and 3 questions need five
			// attempted rows, so six attempted rows fail just as four do.
			var scoredQuestions = sections.SelectMany(qpss => qpss.QuestionsScore).Where(qs => qs.IsAttempted).ToList();
			// The paper asks for NoOfQuestionsAnswerable questions from each section.
			return (scoredQuestions.Count == sections.Sum(qpss => qpss.QPSection.NoOfQuestionsAnswerable));
		}

		private async Task<int> SubmitAndLoadNewBookletAsync()
		{
			// Closing and committing the editor pushes a mark still being typed into the model
			// before the checks below read it.
			dgdcScoringMarks.View.CloseEditor();
			dgdcScoringMarks.View.CommitEditing();
			dgdcScoringMarks.UpdateGroupSummary();
			gdvwBooklet.Focus();
			drpgSubmit.IsEnabled = false;

			// These exceptions are not caught here; they go to the caller, and the summary pop-up
			// is never shown.
			if (!IsAllQuestionsMarked())
				throw new Exception("All Questions are not Scored");

			if (!IsAutomatedDrawingTallied())
				throw new Exception("Drawing and Mark Scoring Count not tallied");

			string comments = string.Empty;
			// A true result means the valuator stayed on the booklet: the buttons are re-checked
			// and -1 is returned without saving.
			if (ShowValuatedBookletSummaryView(ref comments))
			{
				CheckAndEnableSubmitButtons();
				return -1;
			}
			StopTimer();
			int affectedRecordsCount = await SubmitAsync(true, comments, BookletSubmissionTypes.SubmitAndLoadNext);
			// Only after the save does the next booklet load, so the submitted booklet's state is
			// never overwritten first.
			string bookletCode = await LoadBookletAndScoringTemplateAsync();

			
			return affectedRecordsCount;
		}

		private async Task<int> SubmitInvalid()
		{
			dgdcScoringMarks.View.CloseEditor();
			dgdcScoringMarks.View.CommitEditing();
			dgdcScoringMarks.UpdateGroupSummary();
			gdvwBooklet.Focus();
			drpgSubmit.IsEnabled = false;

			string comments = string.Empty;
			// As with the summary on Submit, a true result keeps the examiner on this booklet.
			if (UpdateBookletRejectionReason(ref comments))
			{
				CheckAndEnableSubmitButtons();
				return -1;
			}
			StopTimer();
			int affectedRecordsCount = await SubmitAsync(false, comments, BookletSubmissionTypes.Reject);
			string bookletCode = await LoadBookletAndScoringTemplateAsync();
			
			return affectedRecordsCount;
		}

		private async Task<int> SubmitAndExitAsync()
		{
			dgdcScoringMarks.View.CloseEditor();
			dgdcScoringMarks.View.CommitEditing();
			dgdcScoringMarks.UpdateGroupSummary();
			gdvwBooklet.Focus();
			drpgSubmit.IsEnabled = false;

			string comments = string.Empty;
			if (ShowValuatedBookletSummaryView(ref comments))
			{
				CheckAndEnableSubmitButtons();
				return -1;
			}
			StopTimer();
			int affectedRecordsCount = await SubmitAsync(true, comments, BookletSubmissionTypes.SubmitAndExit);
			// The count returned is the one from SaveAllPendingAsync, not the count from the
			// submission.
			affectedRecordsCount = await SaveAllPendingAsync();

			((MainWindow)Window.GetWindow(this)).CanClose = true;
			((MainWindow)Window.GetWindow(this)).Close();

			return affectedRecordsCount;
		}

		/// <summary>
		/// Takes this view out of the main window's grdViewer panel; the window stays open.
		/// </summary>
		private void Close()
		{
			((MainWindow)Window.GetWindow(this)).grdViewer.Children.Remove(this);
		}

		private async Task<int> SaveAllPendingAsync()
		{
			if (ConfirmationRequiredForQuit())
				return -1;

			// Sets the valuator back to Active first, then saves the open page visit; the value
			// returned comes from that second save.
			int updatedRecordsCount = await UpdateValuatorStatusAsync(Globals.CurrentValuator.Code, Models.Enums.ValuatorStatuses.Active);
			updatedRecordsCount = await SavePendingsAsync();
			
			return updatedRecordsCount;
		}

		private bool ConfirmationRequiredForQuit()
		{
			return false;
		}

		private bool ValidateAnswerableQuestionsByGroup(IEnumerable<QuestionPaperQuestionScoreModel> questions, int groupIndex)
		{
			bool isValid = true;
			return isValid;
		}

		private bool ValidateAnswerableQuestionsBySection(IEnumerable<QuestionPaperQuestionScoreModel> questions, int groupIndex)
		{
			bool isValid = true;
			return isValid;
		}

		/// <summary>
		/// Removing a new EventHandler for the same method detaches the one ResetTimer attached,
		/// since delegates match by target and method.
		/// </summary>
		private void StopTimer()
		{
			TimeConsumeUpdater.Tick -= new EventHandler(this.TimeConsumeUpdater_Tick);
			TimeConsumeUpdater.Stop();
		}
		/// <summary>
		/// Each call attaches one more Tick handler, so a ResetTimer without a StopTimer in between
		/// makes each tick count twice.
		/// </summary>
		private void ResetTimer()
		{
			TimeConsumeUpdater.Interval = new TimeSpan(0, 0, 1);
			TimeConsumeUpdater.Tick += new EventHandler(this.TimeConsumeUpdater_Tick);
			TimeConsumeUpdater.Start();
		}
		private void StopScroller()
		{
			Scroller.Tick -= new EventHandler(this.Scroller_Tick);
			Scroller.Stop();
		}
		/// <summary>
		/// The TimeSpan(long) constructor takes ticks of 100 nanoseconds, so 10000 gives one
		/// millisecond between scroll steps.
		/// </summary>
		private void ResetScroller(long scrollerInterval)
		{
			Scroller.Interval = new TimeSpan(scrollerInterval);
			Scroller.Tick += new EventHandler(this.Scroller_Tick);
			Scroller.Start();
		}
		private void ResetColumnWidth()
		{
			// Section columns take 40, 20 and 20 percent of the grid width.
			dgdcScoringMarks.Columns["QPSection.DisplayTitle"].Width = (GridColumnWidth)(dgdcScoringMarks.ActualWidth * 0.40);
			dgdcScoringMarks.Columns["QPSection.NoOfQuestionsAnswerable"].Width = (GridColumnWidth)(dgdcScoringMarks.ActualWidth * 0.20);
			dgdcScoringMarks.Columns["QPSection.TotalMarks"].Width = (GridColumnWidth)(dgdcScoringMarks.ActualWidth * 0.20);
			dgdcQuestions.Columns["MaxMarks"].Width = dgdcQuestions.Columns["MaxMarks"].Width;
			dgdcQuestions.Columns["MarksScored"].Width = dgdcQuestions.Columns["MarksScored"].Width;
			// The question-number column gets the rest: with a grid 400 wide and mark columns of
			// 60 and 70, it is 400 - 85 - 130 = 185.
			dgdcQuestions.Columns["DisplayNo"].Width = (GridColumnWidth)(dgdcScoringMarks.ActualWidth - 85 -
				(dgdcQuestions.Columns["MaxMarks"].Width.Value + dgdcQuestions.Columns["MarksScored"].Width.Value));
		}
		private void ExpandSections()
		{
			// Rows whose section has no questions are collapsed and all others expanded, so only
			// sections with question rows open.
			for (int i = 0; i < dgdcScoringMarks.VisibleRowCount; i++)
			{
				var qpss = (QuestionPaperSectionScoreSummaryModel)dgdcScoringMarks.GetRow(i);
				if (qpss.QuestionsScore.Count == 0)
					dgdcScoringMarks.SetMasterRowExpanded(i, false);
				else
					dgdcScoringMarks.SetMasterRowExpanded(i, true);
			}
		}
		/// <summary>
		/// Returns true while fewer questions in the list carry marks above zero than the section
		/// allows; the section comes from the first item, so the list must not be empty.
		/// </summary>
		private bool IsValidAnswerableQuestionsBySection(List<QuestionPaperQuestionScoreModel> scoredQuestions)
		{
			var section = scoredQuestions.Select(sq => sq.QPQuestion).FirstOrDefault().QPSection;
			return (section.NoOfQuestionsAnswerable > scoredQuestions.Where(sq => sq.MarksScored > 0).Count());
		}
		private bool IsValidAttemptQuestionsBySection(List<QuestionPaperQuestionScoreModel> scoredQuestions)
		{
			var section = scoredQuestions.Select(sq => sq.QPQuestion).FirstOrDefault().QPSection;
			// Same test as above, but counting attempted questions instead of questions with marks
			// above zero.
			return (section.NoOfQuestionsAnswerable > scoredQuestions.Where(sq => sq.IsAttempted).Count());
		}
		private void LoadScoringTemplate(List<QuestionPaperSectionScoreSummaryModel> qpSections)
		{
			lblBookletID.Content = _CurrentBooklet.BookletCode;
			dgdcScoringMarks.ItemsSource = null; // not updating due to the linq operation inside the model so have to reset the ItemsSorce if any scores are updated
			dgdcScoringMarks.ItemsSource = qpSections;
			dgdcScoringMarks.RefreshData();
		}
		public static string GetLocalIPAddress()
		{
			var host = Dns.GetHostEntry(Dns.GetHostName());
			// Returns the first IPv4 address the host lookup lists; IPv6-only hosts reach the
			// exception.
			foreach (var ip in host.AddressList)
			{
				if (ip.AddressFamily == AddressFamily.InterNetwork)
				{
					return ip.ToString();
				}
			}
			throw new Exception("No network adapters with an IPv4 address in the system!");
		}

		private void UpdatePageIndexStatusBar(string currentPageIndex)
		{
			((MainWindow)Window.GetWindow(this)).VisiblePageIndex = currentPageIndex;
		}

		private void UpdateValuatedBookletCount(int bookletCount)
		{
			((MainWindow)Window.GetWindow(this)).TotalBookletsValuated = bookletCount.ToString();
		}

		public async Task<int> SavePendingsAsync()
		{
			// With no page visit open there is nothing to save and -1 is returned; otherwise the
			// visit is closed at the current time and saved.
			if (CurrentPageNavigation == null)
				return -1;
			CurrentPageNavigation.OutTime = DateTime.Now;
			return await SavePageNavigationDetailsAsync(CurrentPageNavigation);
		}

		private async void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				
				// Annotation thickness and valuator settings are loaded before the booklet, so the
				// booklet is shown with them.
				LoadAnnotationThinkness();
				LoadValuatorValuationSettings();

				string bookletCode = await LoadBookletAndScoringTemplateAsync();

				dbciManualScroll.IsChecked = true;
				drpgAutoScroll.IsVisible = false;
				SetMouseModePan();

			    dbbiAnnotationRemove.IsVisible = false; // Disabling delete annotations
				dbisDrawAnnotation.IsVisible = false;
				CheckAndEnableSubmitButtons();
			}
			catch (Exception ex)
			{
				Globals.ShowErrorMessage(ex.Message, "UserControl_Loaded");
			}
		}

		private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			try
			{
				ResetColumnWidth();
			}
			catch (Exception ex)
			{
				Globals.ShowErrorMessage(ex.Message, "UserControl_SizeChanged");
			}
		}

		private void UserControl_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			try
			{
				// A negative Delta means wheeling down: at the bottom of a page the next page is
				// shown, otherwise the bar moves by -Delta, so -120 scrolls 120 down.
				if (e.Delta < 0)
				{
					if (gdvwBooklet.GetVerticalScrollBarPosition() >= gdvwBooklet.GetVerticalScrollBarMaxPosition())
					{
						if (gdvwBooklet.CurrentPage == gdvwBooklet.PageCount)
							return;
						gdvwBooklet.DisplayNextPage();
					}
					else
					{
						gdvwBooklet.SetVerticalScrollBarPosition(gdvwBooklet.GetVerticalScrollBarPosition() + (-e.Delta));
					}
				}
				else
				{
					if (gdvwBooklet.GetVerticalScrollBarPosition() <= 0.0)
					{
						if (gdvwBooklet.CurrentPage == 1)
							return;
						gdvwBooklet.DisplayPreviousPage();
						// After going back a page the bar jumps to its bottom, so reading upward
						// carries on from the end of the previous page.
						gdvwBooklet.SetVerticalScrollBarPosition(gdvwBooklet.GetVerticalScrollBarMaxPosition());
					}
					else
						gdvwBooklet.SetVerticalScrollBarPosition(gdvwBooklet.GetVerticalScrollBarPosition() + (-e.Delta));
				}
				e.Handled = true;
			}
			catch (Exception ex)
			{
				Globals.ShowErrorMessage(ex.Message, "UserControl_MouseWheel");
			}
		}

		private void TimeConsumeUpdater_Tick(object sender, EventArgs e)
		{
			try
			{
				// A submitted booklet stops counting, though the timer keeps ticking until
				// StopTimer runs.
				if (_CurrentBooklet.Status == AllotedBookletStatuses.Submitted)
					return;
				_TimeSpentInSecondsForBooklet++;
				// Example: 125 seconds shows as 00:02:05; the same text goes to the main window
				// status.
				lblBookletTimeConsumed.Content = new TimeSpan(0, 0, _TimeSpentInSecondsForBooklet).ToString();
				((MainWindow)Window.GetWindow(this)).TimeSpentOnCurrentBooklet = lblBookletTimeConsumed.Content.ToString();
				// The submit buttons are re-checked on every tick, not only when marks change.
				CheckAndEnableSubmitButtons();
			}
			catch (Exception ex)
			{
				Globals.ShowErrorMessage(ex.Message, "TimeConsumeUpdater_Tick");
			}
		}		

		private void Scroller_Tick(object sender, EventArgs e)
		{
			try
			{
				// Nothing moves unless auto-scroll is ticked and the page is taller than the view.
				if (!dbciAutoScroll.IsChecked.Value || !gdvwBooklet.VerticalScrollBarVisible)
					return;
				if (gdvwBooklet.GetVerticalScrollBarPosition() >= gdvwBooklet.GetVerticalScrollBarMaxPosition())
				{
					if (dbciPageContinuous.IsChecked.Value)
						MoveNext();
				}
				// The bar moves one unit per tick; at the bottom it still adds one, and MoveNext
				// is called only in continuous mode.
				gdvwBooklet.SetVerticalScrollBarPosition(gdvwBooklet.GetVerticalScrollBarPosition() + 1);
			}
			catch (Exception ex)
			{
				Globals.ShowErrorMessage(ex.Message, "Scroller_Tick");
			}
		}

		private void dgdcScoringMarks_CustomSummary(object sender, CustomSummaryEventArgs e)
		{
			try
			{
				// Only the total of the unbound ScoredMarksForSummary column is computed here;
				// other summaries keep the grid's own handling.
				if (((GridSummaryItem)e.Item).FieldName != "ScoredMarksForSummary")
					return;
				if (e.IsTotalSummary)
				{
					if (e.SummaryProcess == CustomSummaryProcess.Start)
					{
						// Start clears the running total, so each recalculation begins from zero.
						_TotalMarks = 0;
					}
					else if (e.SummaryProcess == CustomSummaryProcess.Calculate)
					{
						if (e.FieldValue == null)
							return;
						// Each section row adds the sum of its question marks: sections of 4 + 3
						// and 5 give 12. Rows with a null value add nothing.
						_TotalMarks += ((List<QuestionPaperQuestionScoreModel>)e.FieldValue).Sum(qs => qs.MarksScored);
						e.TotalValue = _TotalMarks;
					}
				}
			}
			catch (Exception ex)
			{
				Globals.ShowErrorMessage(ex.Message, "dgdcScoringMarks_CustomSummary");
			}
		}

		
		private void dgdcScoringMarks_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			try
			{
				if (e.Column.FieldName == "ScoredMarksForSummary")
				{
					// The unbound column's value is the section's QuestionsScore list; the summary
					// above casts it back to a List of question scores.
					e.Value = ((QuestionPaperSectionScoreSummaryModel)((GridControl)sender).GetRowByListIndex(e.ListSourceRowIndex)).QuestionsScore;
				}
			}
			catch (Exception ex)
			{
				Globals.ShowErrorMessage(ex.Message, "dgdcScoringMarks_CustomUnboundColumnData");
			}
		}

		private void dgdcQuestions_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			try
			{
				if (e.NewItem == null)
					return;
				// For a booklet that cannot be edited the column's setting is left as it is.
				if (!CurrentBookletEditable)
				{
					return;
				}
				// Editing is first turned off so the previous row's permission does not carry
				// over; it comes back on only for an attempted question.
				dgdcQuestions.Columns["MarksScored"].AllowEditing = DefaultBoolean.False;
				if (((QuestionPaperQuestionScoreModel)e.NewItem).IsAttempted)
					dgdcQuestions.Columns["MarksScored"].AllowEditing = DefaultBoolean.True;
			}
			catch (Exception ex)
			{
				Globals.ShowErrorMessage(ex.Message, "dgdcQuestions_CurrentItemChanged");
			}
		}

		private void dgdcScoringMarks_ItemsSourceChanged(object sender, ItemsSourceChangedEventArgs e)
		{
			try
			{
				// Each new set of sections re-runs the expand and collapse pass.
				ExpandSections();
			}
			catch (Exception ex)
			{
				Globals.ShowErrorMessage(ex.Message, "dgdcScoringMarks_ItemsSourceChanged");
			}
		}

		private void dgdcScoringMarks_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			try
			{
				ResetColumnWidth();
			}
			catch (Exception ex)
			{
				Globals.ShowErrorMessage(ex.Message, "dgdcScoringMarks_SizeChanged");
			}
		}

		private async Task<int> SetMarkAnnotationAsync(object marksScored, int questionId)
		{
			bool isAnnotationExists = false;
			bool isAnnotationAdded = false;
			int CurrentPageIndex = gdvwBooklet.CurrentPage;

			// Only the first annotation whose Tag equals the question id is changed; the search
			// stops on the first page where one is found.
			for (int pageIndex = 1; pageIndex <= gdvwBooklet.PageCount; pageIndex++)
			{
				gdvwBooklet.GetAnnotationManager().SelectPage(pageIndex);
				for (int index = 0; index < gdvwBooklet.GetAnnotationManager().GetAnnotationCount(); index++)
				{
					Annotation annot = gdvwBooklet.GetAnnotationManager().GetAnnotationFromIdx(index);
					if (annot.Tag == questionId.ToString())
					{
						((AnnotationText)annot).Text = marksScored.ToString();
						gdvwBooklet.GetAnnotationManager().SaveAnnotationsToPage();
						isAnnotationExists = true;
						break;
					}
				}
				if (isAnnotationExists)
				{
					break;
				}
			}

			if (!isAnnotationExists)
			{
				gdvwBooklet.GetAnnotationManager().SelectPage(CurrentPageIndex);
				// With no note found, a new text note goes on the current page at a fixed spot.
				var annText = gdvwBooklet.GetAnnotationManager().AddTextAnnot(2.5f, 5, 1.75f, 2, marksScored.ToString());
				annText.FontName = "Arial";
				annText.ForeColor = Globals.ToDrawingColor(_CurrentSNFontColor);
				annText.FontSize = _CurrentSNFontSize;
				annText.AutoSize = true;
				// The note can be moved but not deleted, edited or rotated, so its text changes
				// only through this code.
				annText.CanDelete = false;
				annText.CanSelect = true;
				annText.CanEditText = false;
				annText.CanEdit = false;
				annText.CanMove = true;
				annText.CanRotate = false;
				// The question id in Tag is what later lookups, deletion and the tally in
				// IsAutomatedDrawingTallied match on.
				annText.Tag = questionId.ToString();
				gdvwBooklet.GetAnnotationManager().SaveAnnotationsToPage();
				isAnnotationAdded = true;
			}

			// Annotations are saved whether the note was changed or added.
			int affectedRecordsCount = await SaveAnnotationsAsync();

			if (isAnnotationExists || isAnnotationAdded)
			{
				gdvwBooklet.Redraw();
				RefreshThumbBackgroundColor();
			}

			gdvwBooklet.DisplayPage(CurrentPageIndex);

			return affectedRecordsCount;
		}

		private async Task<int> SetMarkAnnotationInteractiveAsync(object marksScored, int questionId, bool shouldRefreshPage)
		{
			// Always returns 1, and does nothing when marks may not be drawn or no mark was given.
			if (!_CanDrawMarks)
				return 1;
			if (marksScored == null)
				return 1;
			bool isAnnotationExists = false;
			int currentPage = gdvwBooklet.CurrentPage;
			for (int pageIndex = 1; pageIndex <= gdvwBooklet.PageCount; pageIndex++)
			{
				gdvwBooklet.GetAnnotationManager().SelectPage(pageIndex);
				for (int index = 0; index < gdvwBooklet.GetAnnotationManager().GetAnnotationCount(); index++)
				{
					Annotation annot = gdvwBooklet.GetAnnotationManager().GetAnnotationFromIdx(index);
					if (annot.Tag == questionId.ToString())
					{
						// With shouldRefreshPage false an existing note keeps its old text and
						// nothing is saved.
						if (shouldRefreshPage)
						{
							((AnnotationText)annot).Text = marksScored.ToString();
							gdvwBooklet.GetAnnotationManager().SaveAnnotationsToPage();
							int affectedRecordsCount = await SaveAnnotationsAsync();
						}
						isAnnotationExists = true;
						break;
					}
				}
				if (isAnnotationExists)
				{
					break;
				}
			}
			if (!isAnnotationExists)
			{
				gdvwBooklet.DisplayPage(currentPage);
				// With no note yet, the valuator places one by hand; the annotation kind and
				// question id are kept in fields for that placement.
				_CurrentAnnotation = Annotations.MarkDrawing;
				_CurrentQuestionNo = questionId;
				gdvwBooklet.AddTextAnnotationInteractive(marksScored.ToString(), _CurrentSNFontColor, _CurrentSNFontFamily,
					System.Drawing.FontStyle.Regular, _CurrentSNFontSize, true, Colors.Transparent,
					Colors.Transparent, 0.75f, 0.0f);
			}
			// The redraw and page restore below happen only when shouldRefreshPage is true.
			if (!shouldRefreshPage)
				return 1;
			if (isAnnotationExists)
			{
				gdvwBooklet.Redraw();
				RefreshThumbBackgroundColor();
			}
			gdvwBooklet.DisplayPage(currentPage);
			// Thumbnails are indexed from zero while pages count from one, hence currentPage - 1.
			gdtnBookletPages.EnsureVisibleItem(currentPage - 1);

			return 1;
		}

		private async Task<int> DeleteMarkAnnotationAsync(int questionId)
		{
			bool isAnnotationExists = false;
			int currentPage = gdvwBooklet.CurrentPage;
			for (int pageIndex = 1; pageIndex <= gdvwBooklet.PageCount; pageIndex++)
			{
				gdvwBooklet.GetAnnotationManager().SelectPage(pageIndex);
				for (int index = 0; index < gdvwBooklet.GetAnnotationManager().GetAnnotationCount(); index++)
				{
					Annotation annot = gdvwBooklet.GetAnnotationManager().GetAnnotationFromIdx(index);
					// Only the first matching note on the first page that has one is removed and
					// the annotations saved.
					if (annot.Tag == questionId.ToString())
					{
						gdvwBooklet.DeleteAnnotation(index);
						int affectedRecordsCount = await SaveAnnotationsAsync();
						isAnnotationExists = true;
						break;
					}
				}
				if (isAnnotationExists)
				{
					break;
				}
			}
			if (isAnnotationExists)
			{
				gdvwBooklet.Redraw();
				RefreshThumbBackgroundColor();
			}
			gdvwBooklet.DisplayPage(currentPage);

			return 1;
		}

		private async void tblvwMarksScored_CellValueChanging(object sender, CellValueChangedEventArgs e)
		{
			try
			{
				if (e.Column.FieldName == "MarksScored")
				{
					// The note text joins title and value: title 3a with a mark of 4 becomes Q3a -
					// 4. Passing false means an existing note is not rewritten here; only a
					// missing one starts a placement.
					int affectedCount = await SetMarkAnnotationInteractiveAsync(
						$"Q{((QuestionPaperQuestionScoreModel)e.Row).QPQuestion.DisplayTitle} - {e.Value}", ((QuestionPaperQuestionScoreModel)e.Row).QuestionPaperQuestionId, false);
				}
			}
			catch (Exception ex)
			{
				Globals.ShowErrorMessage(ex.Message, "tblvwMarksScored_CellValueChanging");
			}
		}
	}
}
