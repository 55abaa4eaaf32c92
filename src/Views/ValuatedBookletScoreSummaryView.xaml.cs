/*
 * Shows a booklet number and its awarded score in a popup and asks the user to confirm. The caller
 * sets BookletNo, ScoreAwarded and IsCommentsMandatory before showing the popup, then reads
 * IsCancelled after it closes. OK closes the popup only when comments are not required or some
 * non-blank text has been entered. Cancel sets IsCancelled and then closes.
 */
namespace ePen.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ValuatedBookletScoreSummaryView.xaml
    /// </summary>
    public partial class ValuatedBookletScoreSummaryView : UserControl
    {
        /// <summary>
        /// False until Cancel sets it to true; OK leaves it unchanged for the caller to read after
        /// the popup closes.
        /// </summary>
        public Boolean IsCancelled;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValuatedBookletScoreSummaryView"/> class.
        /// </summary>
        public ValuatedBookletScoreSummaryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only: the value goes straight into the label, which exists once the constructor
        /// has run InitializeComponent.
        /// </summary>
        public string BookletNo
        {
            set
            {
                this.lblBookletNo.Content = value;
            }
        }

        public string ScoreAwarded
        {
            set
            {
                this.lblScoreAwarded.Content = value;
            }
        }

        /// <summary>
        /// When true, OK refuses to close while the comments box is empty or whitespace.
        /// </summary>
        public Boolean IsCommentsMandatory
        {
            get;
            set;
        }

        #region Private Methods

        private void Close()
        {
            var parentWindow = Window.GetWindow(this) as PopupWindow;
            parentWindow.Close();
        }
        #endregion
        #region Button click events

        private void sbtnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Text such as "   " trims to length zero and is also whitespace, so either test
                // alone gives the same result; the exception message is what the user sees, and
                // the popup stays open.
                if (IsCommentsMandatory && (this.dtxtComments.Text.Trim().Length == 0 ||
                    string.IsNullOrWhiteSpace(this.dtxtComments.Text.Trim())))
                {
                    throw new Exception("Marks on Booklets is mandatory.");
                }
                Close();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(sbtnOK_Click));
            }
        }

        private void sbtnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Set before Close so the flag is already true when the caller reads it after the
                // popup closes.
                IsCancelled = true;
                Close();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(sbtnCancel_Click));
            }
        }

        #endregion
    }
}
