/*
 * The login window. On load, it reads the API path from the application settings into Globals and
 * shows the assembly version. On login, it verifies the credentials with the account service and
 * stores the returned JWT in Globals. It then fetches the valuator, rejects blocked, deleted or
 * already logged-in accounts, and stores the valuator in Globals. Finally it opens the
 * container-resolved main window and closes itself.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using Autofac;
using DevExpress.Xpf.Core;
using ePen.Helpers;
using ePen.Models;
using ePen.Models.Enums;
using ePen.Services;

namespace ePen.Views
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : ThemedWindow
    {
        private readonly IAccountService _accountService;
        private readonly IValuatorService _valuatorService;

        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the LoginView class.
        /// </summary>
        public LoginView(IAccountService accountService, IValuatorService valuatorService)
        {
            try
            {
                this.InitializeComponent();

                this._accountService = accountService;
                this._valuatorService = valuatorService;
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, ".ctor");
            }
        }

        #endregion

        #region PRIVATE METHODS

        private void ShowMainScreen()
        {
            IContainer container = Bootstrapper.Container;
            var mainWindow = container.Resolve<MainWindow>();
            mainWindow.Show();
        }

        /// <summary>
        /// Returns false only when the server does not verify the credentials. Every other refusal
        /// throws with its own message, which the click handler shows. The token is stored before
        /// the valuator is fetched, so it is already in Globals when the valuator service is
        /// called.
        /// </summary>
        private async Task<bool> AuthenticateLoginCredentialsAsync(string valuatorCode, string password)
        {
            //Validate Login Credentials


            APIResponseToken responseToken = await this._accountService.LoginAsync(valuatorCode, password);
            if (!responseToken.IsVerified)
                return false;

            Globals.AuthenticationToken = responseToken.JWToken;

            //fetch the valuator record

            ValuatorModel valuator = await this._valuatorService.GetValuatorAsync(valuatorCode);
            if (valuator == null)
                throw new Exception("Invalid Valuator Code, Valuator is Blocked!!!, Contact Valuator");
            if (valuator.Status == ValuatorStatuses.Blocked)
                throw new Exception("Invalid Valuator Code, Log-In Feature has been Disabled.");
            if (valuator.Status == ValuatorStatuses.Deleted)
                throw new Exception("Invalid Valuator Code, Account has been Deleted.");
            if (valuator.Status == ValuatorStatuses.LoggedIn)
                throw new Exception("Invalid Valuator Code, this Valuator Code has already Logged In.");

            // The valuator is stored only after every status check passes. HomeView later reads
            // its Settings to choose the valuation screen.
            Globals.CurrentValuator = valuator;

            return true;
        }

        private string GetAPIPath()
        {
            // Reads the "APIPath" key from the application's configuration file.
            return ConfigurationManager.AppSettings["APIPath"].ToString();
        }


        #endregion

        #region EVENT HANDLERS
        private void ThemedWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty path is reported as an error at load, and the version text is then not
                // set.
                Globals.APIPath = GetAPIPath();
                if (String.IsNullOrEmpty(Globals.APIPath))
                    throw new Exception("Invalid API Path, Empty API Path");

                this.version.Text = "ePen v" + Assembly.GetExecutingAssembly().GetName().Version.ToString();
                this.txtValuatorCode.Focus();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(ThemedWindow_Loaded));
            }
        }

        private async void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the password is upper-cased; the valuator code is sent as typed. The
                // change-password screen also upper-cases passwords, so both screens send the same
                // form.
                bool isValidCredentials = await this.AuthenticateLoginCredentialsAsync(this.txtValuatorCode.Text, this.pwdPassword.Password.ToUpper());
                if (!isValidCredentials)
                    throw new Exception("Invalid Login Credentials, retry with correct login credentials");
                // With WPF's default shutdown mode, closing the only open window would end the
                // application. That is why the main window is shown before this one closes.
                this.ShowMainScreen();
                this.Close();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(btnLogin_Click));
            }


        }
        #endregion
    }
}
