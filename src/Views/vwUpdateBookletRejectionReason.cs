namespace ePen.Views
{
    using ePen.Models;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UpdateBookletRejectionReasonView.xaml
    /// </summary>
    public partial class vwUpdateBookletRejectionReason : UserControl
    {
        public vwUpdateBookletRejectionReason()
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

        #region Button Events

        /// <summary>
        /// The try block is empty, so Save currently changes nothing and shows nothing.
        /// </summary>
        private void sbtnSaveClicked(object sender, RoutedEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(sbtnSaveClicked));
            }
        }

        /// <summary>
        /// The try block is empty, so Cancel neither saves nor closes the popup.
        /// </summary>
        private void sbtnCancelClicked(object sender, RoutedEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(sbtnCancelClicked));
            }
        }

        #endregion
    }
}
