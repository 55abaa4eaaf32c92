namespace ePen.Views
{
    using ePen.Models;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UpdateBookletRejectionReasonView.xaml
    /// </summary>
    public partial class UpdateBookletRejectionReasonView : UserControl
    {
        public UpdateBookletRejectionReasonView()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, ".ctor");
            }
        }

        /// <summary>
        /// True only after Save; a pop-up closed any other way rejects nothing.
        /// </summary>
        public Boolean IsSaved { get; private set; }

        /// <summary>
        /// The ticked reasons, then the typed reason, for example "Invalid Subject, Poor Scanning:
        /// pages 3 and 4 are blank".
        /// </summary>
        public string Comments
        {
            get
            {
                var reasons = new[] { dchkIsInvalidSubject, dchkIsPoorScanning, dchkIsEmptyBooklet }.Where(chk => chk.IsChecked == true).Select(chk => chk.Content.ToString());
                return string.Join(": ", new[] { string.Join(", ", reasons), dtxtReason.Text.Trim() }.Where(part => part.Length > 0));
            }
        }

        private void Close()
        {
            var parentWindow = Window.GetWindow(this) as PopupWindow;
            parentWindow.Close();
        }

        #region Button Events

        /// <summary>
        /// Keeps the reasons for the caller and closes the pop-up.
        /// </summary>
        private void sbtnSaveClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                IsSaved = true;
                Close();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(sbtnSaveClicked));
            }
        }

        /// <summary>
        /// Closes the pop-up without saving, so the booklet is left as it is.
        /// </summary>
        private void sbtnCancelClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(sbtnCancelClicked));
            }
        }

        #endregion
    }
}
