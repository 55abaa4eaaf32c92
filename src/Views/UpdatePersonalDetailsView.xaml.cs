/*
 * Loads and edits the current valuator's name, mobile number and email in a popup. When the
 * control loads, the injected service supplies the saved record, and its values fill three text
 * boxes if one is returned. Update passes the text box contents to a save method that validates
 * them one after another. That method builds a ValuatorPersonalModel tied to
 * Globals.CurrentValuator.Code and awaits the service; success is then shown and the hosting
 * PopupWindow closed. Each handler catches exceptions and shows their message.
 */
namespace ePen.Views
{
    using ePen.Models;
    using ePen.Services;
    using System;
    using System.Net.Mail;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;

    public partial class UpdatePersonalDetailsView : UserControl
    {
        /// <summary>
        /// Supplied by the constructor and used for both the lookup and the save.
        /// </summary>
        private readonly IValuatorPersonalService _personalService;

        public UpdatePersonalDetailsView(IValuatorPersonalService personalService)
        {
            try
            {
                InitializeComponent();
                _personalService = personalService;
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, ".ctor");
            }
        }

        /// <summary>
        /// Setting true collapses the Close button, so Update becomes the only way out; the getter
        /// reports whether the button is collapsed.
        /// </summary>
        public bool ShouldValidateInputs
        {
            set
            {
                sbtnClose.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
            }
            get
            {
                return sbtnClose.Visibility == Visibility.Collapsed;
            }
        }

        #region ASYNC methods
        /// <summary>
        /// Awaits the service lookup; a null result goes back to the loader, which then leaves the
        /// text boxes unchanged.
        /// </summary>
        private async Task<ValuatorPersonalModel> GetValutorPersonalDetailsAsync(string valuatorCode)
        {
            return await _personalService.GetValuatorPersonalDetailsAsync(valuatorCode);
        }

        /// <summary>
        /// Awaited by UserControl_Loaded, so a failure in the service call reaches its catch.
        /// </summary>
        private async Task LoadValuatorPersonalDetailAsync(string valuatorCode)
        {
            ValuatorPersonalModel detail = await GetValutorPersonalDetailsAsync(valuatorCode);

            // With no record, the three text boxes keep what they already show.
            if (detail == null) return;

            dtxtName.Text = detail.FullName;
            dtxtMobileNo.Text = detail.MobileNo;
            dtxtEmail.Text = detail.EmailId;
        }

        private async Task<int> SaveValuatorPersonalDetailsAsync(string name, string mobileNo, string emailId)
        {
            // Each check throws at once, so the user sees only the first problem on each attempt.
            if (string.IsNullOrEmpty(name))
                throw new Exception("Name cannot be blank");

            if (string.IsNullOrEmpty(mobileNo))
                throw new Exception("Mobile No cannot be blank");

            // The pattern below also requires exactly ten characters, so this check only exits
            // earlier with the same message; for example "98765" stops here.
            if (mobileNo.Length != 10)
                            throw new Exception("Invalid Mobile No.");

                        // The number must be a digit from 1 to 9 followed by nine more digits:
                        // "9876543210" passes, "0876543210" fails on the leading zero and "98765
                        // 4321" fails on the space.
                        Regex pattern = new Regex(@"^[1-9][0-9]{9}$");
                        if (!pattern.IsMatch(mobileNo))
                            throw new Exception("Invalid Mobile No.");

                        bool isEmailValid = false;
            try
            {
                // The format test is whether MailAddress can parse the text, so a throwing
                // constructor marks it invalid. An empty or null value also throws here, but the
                // check below ignores the result when emailId is empty, so email is optional.
                var address = new MailAddress(emailId);
                isEmailValid = true;
            }
            catch (Exception)
            {
                isEmailValid = false;
            }

            if (!string.IsNullOrEmpty(emailId) && !isEmailValid)
                throw new Exception("Invalid email Id.");

            ValuatorPersonalModel personalDetail = new ValuatorPersonalModel();
            personalDetail.FullName = name;
            personalDetail.MobileNo = mobileNo;
            personalDetail.EmailId = emailId;
            // ValuatorCode is taken from the signed-in valuator rather than from a parameter.
            personalDetail.ValuatorCode = Globals.CurrentValuator.Code;
            // Returns the service's int result; the Update handler stores it, but success is
            // decided only by the await finishing without an exception.
            return await _personalService.SaveValuatorPersonalDetailsAsync(personalDetail);
        }
        #endregion

        private void Close()
        {
            var parentWindow = Window.GetWindow(this) as PopupWindow;
            parentWindow.Close();
        }
        #region Events
        /// <summary>
        /// Event handlers must be async void, so this catch is the only place a load failure can be
        /// shown.
        /// </summary>
        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await LoadValuatorPersonalDetailAsync(Globals.CurrentValuator.Code);
            }
            catch(Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(UserControl_Loaded));
            }
        }

        private async void sbtnUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int affectedRecordsCount = await SaveValuatorPersonalDetailsAsync(dtxtName.Text, dtxtMobileNo.Text, dtxtEmail.Text);
                // Reached only after the awaited save returns, so any validation or service
                // exception skips both the message and the close.
                Globals.ShowInformationMessage("Updated Successfully");
                Close();
            }
            catch(Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(sbtnUpdate_Click));
            }
        }

        /// <summary>
        /// Leaves without saving, so any edits are dropped along with the popup.
        /// </summary>
        private void sbtnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch(Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(sbtnClose_Click));
            }
        }
        #endregion
    }
}
