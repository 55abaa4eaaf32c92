/*
 * Shows and edits the current valuator's identity document number and type in a popup. When the
 * control loads, the injected identity service returns the record for
 * Globals.CurrentValuator.Code. If there is one, its number and type fill the text box and combo.
 * Update builds a ValuatorIdentityModel from the controls, rejects a blank number and awaits the
 * service save; only then is success shown and the hosting PopupWindow closed. Each handler
 * catches exceptions and shows their message, so errors appear as dialogs.
 */
namespace ePen.Views
{
    using ePen.Models;
    using ePen.Services;
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;

    public partial class UpdateIdDetailsView : UserControl
    {
        /// <summary>
        /// Supplied by the constructor and used for both the lookup and the save.
        /// </summary>
        private readonly IValuatorIdentityService _identityService;

        /// <summary>
        /// A failure while building the XAML is shown as a message instead of being thrown to the
        /// creator of the view.
        /// </summary>
        public UpdateIdDetailsView(IValuatorIdentityService identityService)
        {
            try
            {
                InitializeComponent();
                _identityService = identityService;
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, ".ctor");
            }
        }

        /// <summary>
        /// True hides Close so the user has to save to leave; the getter reports whether Close is
        /// hidden.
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

        /// <summary>
        /// Awaits the service lookup; a null result goes back to the loader, which then leaves the
        /// controls unchanged.
        /// </summary>
        private async Task<ValuatorIdentityModel> GetIdentityDetailsAsync(string valuatorCode)
        {
            return await _identityService.GetValuatorIdentityDetailsAsync(valuatorCode);
        }

        /// <summary>
        /// Validation sits here, next to the service call, so no save goes out with a null or empty
        /// IdentityNo; whitespace-only text still passes. The service's int result is returned, but
        /// SaveValuatorIdentityDetailsAsync does not pass it on.
        /// </summary>
        private async Task<int> SaveIdentityDetailsAsync(ValuatorIdentityModel detail)
        {
            if (string.IsNullOrEmpty(detail.IdentityNo))
                throw new Exception("Invalid Identity No. cannot be blank");

            return await _identityService.SaveValuatorIdentityAsync(detail);
        }

        /// <summary>
        /// Awaited by the Loaded handler, so a failed load reaches its catch.
        /// </summary>
        private async Task LoadValuatorIdentityDetailsAsync(string valuatorCode)
        {
            var detail = await GetIdentityDetailsAsync(valuatorCode);

            // With no record, the text box and combo keep what they already show.
            if (detail == null) return;

            dtxtIDNo.Text = detail.IdentityNo;
            // The combo takes the stored IdentityTypes value directly, while the save path parses
            // the combo's value back from its text form.
            dcmbIDType.EditValue = detail.IdentityType;
        }

        private async Task SaveValuatorIdentityDetailsAsync(string valuatorCode, string idNo, IdentityTypes idType)
        {
            ValuatorIdentityModel detail = new ValuatorIdentityModel();

            detail.IdentityNo = idNo;
            detail.IdentityType = idType;
            // ValuatorCode comes from the caller, which ties the record to the signed-in valuator.
            detail.ValuatorCode = valuatorCode;

            await SaveIdentityDetailsAsync(detail);
        }

        private void Close()
        {
            var parentWindow = Window.GetWindow(this) as PopupWindow;
            parentWindow.Close();
        }

        /// <summary>
        /// Event handlers must be async void, so this catch is the only place a load failure can be
        /// shown.
        /// </summary>
        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await LoadValuatorIdentityDetailsAsync(Globals.CurrentValuator.Code);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(UserControl_Loaded));
            }
        }

        private async void sbtnUpdateClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // With nothing chosen, EditValue is null and ToString throws before any save; the
                // catch shows that message.
                // The success message follows only after the save ends.
                await SaveValuatorIdentityDetailsAsync(Globals.CurrentValuator.Code, dtxtIDNo.Text, (IdentityTypes)Enum.Parse(typeof(IdentityTypes), dcmbIDType.EditValue.ToString()));
                Globals.ShowInformationMessage("Saved Successfully.");
                Close();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(sbtnUpdateClick));
            }
        }

        /// <summary>
        /// Leaves without saving, so any edits are dropped along with the popup.
        /// </summary>
        private void sbtnCloseClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(sbtnCloseClick));
            }
        }
    }
}
