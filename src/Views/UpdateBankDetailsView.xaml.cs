/*
 * Lets the current valuator view and edit their bank account details in a popup. When the control
 * loads, the injected service fetches the record for Globals.CurrentValuator.Code. If one comes
 * back, its values fill the text boxes and the account-type combo. Update reads the controls,
 * rejects blank text fields, builds a ValuatorBankModel and awaits the save through the same
 * service, then reports success and closes the hosting PopupWindow. Every handler catches
 * exceptions and shows their message, so validation and service errors appear as error dialogs
 * instead of propagating.
 */
namespace ePen.Views
{
    using ePen.Models;
    using ePen.Services;
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;

    public partial class UpdateBankDetailsView : UserControl
    {
        /// <summary>
        /// Supplied by the constructor and used for both the lookup and the save.
        /// </summary>
        private readonly IValuatorBankService _bankService;

        /// <summary>
        /// Any exception from building the XAML is shown as a message rather than thrown to whoever
        /// creates the view.
        /// </summary>
        public UpdateBankDetailsView(IValuatorBankService bankService)
        {
            try
            {
                InitializeComponent();
                _bankService = bankService;
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, ".ctor");
            }
        }

        /// <summary>
        /// Setting true hides the Close button, so the popup can be left only through Update; the
        /// getter reports whether the Close button is hidden.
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

        #region Async methods

        /// <summary>
        /// Awaits the service lookup for the given code; a null result is passed back to the
        /// loader, which then leaves the controls unchanged.
        /// </summary>
        private async Task<ValuatorBankModel> GetValuatorBankDetailsAsync(string valuatorCode)
        {
            return await _bankService.GetValuatorBankDetailsAsync(valuatorCode);
        }

        /// <summary>
        /// Awaited by UserControl_Loaded, so a failed load or parse reaches its catch.
        /// </summary>
        private async Task LoadValuatorBankDetailsAsync(string valuatorCode)
        {
            ValuatorBankModel bankDetails = await GetValuatorBankDetailsAsync(valuatorCode);

            // With no record, every control keeps whatever it already shows.
            if (bankDetails == null) return;

            dtxtAccountHolderName.Text = "";
            dtxtAccountNo.Text = bankDetails.AccountNo;
            dtxtBankName.Text = bankDetails.BankName;
            dtxtBranchName.Text = bankDetails.BranchName;
            dtxtIFSCCode.Text = bankDetails.IFSCCode;
            // The stored AccountType is formatted with ToString and parsed back into AccountTypes;
            // a name with no matching member makes Enum.Parse throw, which reaches the Loaded
            // handler's catch.
            dcmbAccountType.EditValue = (AccountTypes)Enum.Parse(typeof(AccountTypes), bankDetails.AccountType.ToString());
        }

        /// <summary>
        /// The checks throw before any save, and the message is what the user sees.
        /// </summary>
        private async Task SaveValuatorBankDetailsAsync(string valuatorCode, string accountNo, string bankName, string branch, string ifscCode, AccountTypes accountType)
        {
            // The checks run in field order, so only the first blank field is reported;
            // IsNullOrEmpty accepts whitespace-only text such as "  ".
            if (string.IsNullOrEmpty(accountNo))
                throw new Exception("Account No cannot be blank.");

            if (string.IsNullOrEmpty(bankName))
                throw new Exception("Bank Name cannot be blank");

            if (string.IsNullOrEmpty(branch))
                throw new Exception("Branch cannot be blank");

            if (string.IsNullOrEmpty(ifscCode))
                throw new Exception("IFSC cannot be blank");

            // ValuatorCode comes from the caller rather than the form, which ties the record to
            // the valuator whose details were loaded.
            ValuatorBankModel bankDetails = new ValuatorBankModel()
            {
                AccountNo = accountNo,
                BankName = bankName,
                BranchName = branch,
                IFSCCode = ifscCode,
                AccountType = accountType,
                ValuatorCode = valuatorCode
            };

            // Awaited, so a refusal from the server reaches the caller's catch and success is
            // reported only after the save.
            await _bankService.SaveValuatorBankDetailsAsync(bankDetails);
        }
        #endregion

        /// <summary>
        /// Closes the PopupWindow hosting this control; both Update and Close end here.
        /// </summary>
        private void Close()
        {
            var parentWindow = Window.GetWindow(this) as PopupWindow;
            parentWindow.Close();
        }

        /// <summary>
        /// Event handlers must be async void, so this catch is the only place a load or parse
        /// failure can be shown; without it the exception would go unhandled on the UI thread.
        /// </summary>
        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await LoadValuatorBankDetailsAsync(Globals.CurrentValuator.Code);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(UserControl_Loaded));
            }
        }

        private async void sbtnUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The account type comes from the combo's selected DevExpress EnumMemberInfo,
                // whose Id is formatted and parsed back to AccountTypes. With nothing selected,
                // the as-cast gives null and reading Id throws before any save, so the catch shows
                // that error.
                await SaveValuatorBankDetailsAsync(
                    Globals.CurrentValuator.Code,
                    dtxtAccountNo.Text,
                    dtxtBankName.Text,
                    dtxtBranchName.Text,
                    dtxtIFSCCode.Text,
                   (AccountTypes)Enum.Parse(typeof(AccountTypes), (dcmbAccountType.SelectedItem as DevExpress.Mvvm.EnumMemberInfo).Id.ToString())
                    );
                // Reached only after the awaited save finishes without throwing, so a validation
                // or server error skips both the message and the close.
                Globals.ShowInformationMessage("Saved Successfully.");
                Close();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(sbtnUpdate_Click));
            }
        }

        /// <summary>
        /// Leaves without saving, so any edits in the fields are dropped along with the popup.
        /// </summary>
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
    }
}
