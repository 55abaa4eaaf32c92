/*
 * A popup for entering text. OK closes the host PopupWindow and leaves InputText as typed. Cancel
 * clears it first, so whoever opened the popup reads InputText afterwards and finds it empty after
 * a cancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
namespace ePen.Views
{
    /// <summary>
    /// Interaction logic for InputView.xaml
    /// </summary>
    public partial class InputView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the InputView class.
        /// </summary>
        public InputView()
        {
            this.InitializeComponent();
        }

        #endregion

        private void Close()
        {
            PopupWindow windows = (PopupWindow)Window.GetWindow(this);
            windows.Close();
        }

        #region EVENT HANDLERS

        private void sbtnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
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
                // Clearing happens before closing, so the text is already empty when the window is
                // gone.
                this.InputText.Clear();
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
