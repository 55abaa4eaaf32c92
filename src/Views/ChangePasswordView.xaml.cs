/*
 * Lets the signed-in valuator change their password inside a popup window. The Update click
 * upper-cases the three entered texts, checks them locally and then awaits the account service.
 * Success is reported, and the window closed, only after that call returns. Any failure, local or
 * from the service, is shown as an error message and leaves the popup open.
 */
using ePen.Services;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace ePen.Views
{
    /// <summary>
    /// Interaction logic for ChangePasswordView.xaml
    /// </summary>
    public partial class ChangePasswordView : UserControl
    {
        private readonly IAccountService _accountService;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ChangePasswordView class.
        /// </summary>
        public ChangePasswordView(IAccountService accountService)
        {
            try
            {
                this.InitializeComponent();

                this._accountService = accountService;
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, ".ctor");
            }
        }

        #endregion

        /// <summary>
        /// True exactly when the Close button is collapsed. Setting it true hides Close and setting
        /// it false shows it, so the flag and the button's visibility cannot disagree.
        /// </summary>
        public bool ShouldValidateInputs
        {
            get { return this.sbtnClose.Visibility == Visibility.Collapsed; }
            set { this.sbtnClose.Visibility = value ? Visibility.Collapsed : Visibility.Visible; }
        }

        #region PRIVATE METHODS

        /// <summary>
        /// Checks run in this order and the first failure throws, so an empty current password is
        /// reported before any mismatch. The comparisons are case-sensitive, but the caller
        /// upper-cases every input first, so "abc" and "ABC" count as the same password here.
        /// </summary>
        private async Task ChangePassword(string valuatorCode, string password, string newPassword, string confirmPassword)
        {
            if (string.IsNullOrEmpty(password))
                throw new Exception("Invalid Password");
            if (string.IsNullOrEmpty(newPassword))
                throw new Exception("New Password cannot be empty.");
            if (!newPassword.Equals(confirmPassword))
                throw new Exception("New password and confirm password are not matching");

            if (password.Equals(newPassword))
                throw new Exception("Password and New password cannot be same.");


            // Awaited, so a refusal from the server reaches the caller's catch and success is
            // reported only after the change.
            await this._accountService.ChangePasswordAsync(valuatorCode, password, newPassword);

        }

        private void Close()
        {
            // The view is expected to be hosted in a PopupWindow, and closing that window ends the
            // dialog.
            PopupWindow windows = (PopupWindow) Window.GetWindow(this);
            windows.Close();
        }

        #endregion

        #region EVENT HANDLERS

        private async void sbtnUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the passwords are upper-cased. The valuator code comes from the logged-in
                // valuator stored in Globals at login.
                await this.ChangePassword(Globals.CurrentValuator.Code, this.dpwdPassword.Text.ToUpper(), this.dpwdNewPassword.Text.ToUpper(), this.dpwdConfirmPassword.Text.ToUpper());
                Globals.ShowInformationMessage("Password changed successfully.");
                Close();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(sbtnUpdate_Click));
            }
        }

        private void sbtnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(sbtnClose_Click));
            }
        }

        #endregion
    }
}
