/*
 * Hosts the valuator's main shell. On load it marks the valuator as logged in through
 * IValuatorService, prompts for any details the current valuator still owes, fills the status bar,
 * shows HomeView inside grdViewer, and starts a one-second timer for the clock and the session
 * time. Menu and bar items resolve views from Bootstrapper.Container and either add them to
 * grdViewer or open them as popups. Closing goes through btnClose_Click, which saves pending
 * booklet work, logs out and calls Exit; Exit sets CanClose so that Window_Closing lets the close
 * through.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Autofac;
using DevExpress.Xpf.Bars;
using ePen.Services;
using ePen.Helpers;
using ePen.Models;
using ePen.Models.Enums;
using GdPicture14;

namespace ePen.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Window_Closing reads this to decide between logging out and cancelling. Only Exit sets
        /// it, and nothing here sets it back to false.
        /// </summary>
        public bool CanClose { get; set; }
        /// <summary>
        /// Injected through the constructor and used for the status update and the booklet-summary
        /// calls.
        /// </summary>
        private readonly IValuatorService _valuatorService;
        /// <summary>
        /// Taken in the constructor, so the session clock counts from when the window is built, not
        /// from Window_Loaded.
        /// </summary>
        private readonly DateTime _appStartTime;
        private DispatcherTimer _timer;

        /// <summary>
        /// Errors are shown in a message instead of being thrown. If InitializeComponent fails, the
        /// two assignments after it are skipped.
        /// </summary>
        public MainWindow(IValuatorService valuatorService)
        {
            try
            {
                InitializeComponent();
                _valuatorService = valuatorService;
                _appStartTime = DateTime.Now;
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, ".ctor");
            }            
        }
        /// <summary>
        /// Created on first use, so StopTimer and ResetTimer always work on the same instance.
        /// </summary>
        private DispatcherTimer Timer
        {
            get
            {
                if (this._timer == null) this._timer = new DispatcherTimer();
                return this._timer;
            }
        }

        /// <summary>
        /// This and the following text properties read and write status-bar item content directly.
        /// Each getter calls ToString on Content, so reading one whose Content is null throws.
        /// </summary>
        private string ValuatorName
        {
            get
            {
                return dbsiValuatorName.Content.ToString();
            }
            set
            {
                dbsiValuatorName.Content = value;
            }
        }
        private string CurrentTime
        {
            get
            {
                return dbsiCurrentTime.Content.ToString();
            }
            set
            {
                dbsiCurrentTime.Content = value;
            }
        }
        public string VisiblePageIndex
        {
            get
            {
                return dbsiPageIndex.Content.ToString();
            }
            set
            {
                dbsiPageIndex.Content = value;
            }
        }
        public string TotalBookletsValuated
        {
            get
            {
                return dbsiTotalBookletsValuated.Content.ToString();
            }
            set
            {
                dbsiTotalBookletsValuated.Content = value;
            }
        }
        public string TimeSpentOnCurrentBooklet
        {
            get
            {
                return dbsiTimeSpentOnCurrentBooklet.Content.ToString();
            }
            set
            {
                dbsiTimeSpentOnCurrentBooklet.Content = value;
            }
        }

        private string TotalTimeSpent
        {
            get
            {
                return dbsiTotalTimeSpent.Content.ToString();
            }
            set
            {
                dbsiTotalTimeSpent.Content = value;
            }
        }

        private void StopTimer()
        {
            this.Timer.Tick -= Timer_Tick;
            this.Timer.Stop();
        }
        /// <summary>
        /// Each call adds another Tick subscription, so calling it again without StopTimer in
        /// between makes every tick run Timer_Tick twice. Window_Loaded calls it only once.
        /// </summary>
        private void ResetTimer()
        {
            this.Timer.Interval = new TimeSpan(0, 0, 1);
            this.Timer.Tick += Timer_Tick;
            this.Timer.Start();
        }

        /// <summary>
        /// Looks up the summary by the code of Globals.CurrentValuator, so a current valuator must
        /// already be set.
        /// </summary>
        private async Task<vwValuatorValuatedBookletSummaryModel> GetValuatorValuatedBookletSummary()
        {
            return await _valuatorService.GetValuatorValuatedBookletSummaryAsync(Globals.CurrentValuator.Code);
        }


        private async Task<int> UpdateValuatorStatusAsync(string valuatorCode, ValuatorStatuses status)
        {
            return await _valuatorService.UpdateValuatorStatusAsync(valuatorCode, status);
        }

        /// <summary>
        /// A valuator with code V1 and full name N gives V1-N; with no personal detail the result
        /// is just V1.
        /// </summary>
        private string GetValuatorCodeWithName()
        {
            return Globals.CurrentValuator.Code + (Globals.CurrentValuator.PersonalDetail == null ? string.Empty : "-" + Globals.CurrentValuator.PersonalDetail.FullName);
        }

        private void UpdateCurrentTime()
        {
            // A 12-hour hour with its AM/PM marker, so 14:05:09 shows as "02:05:09 PM".
            dbsiCurrentTime.Content = DateTime.Now.ToString("hh:mm:ss tt");
        }

        /// <summary>
        /// Whole hours, minutes and seconds are shown, so after 25 hours 3 minutes the display
        /// reads "25:03:00".
        /// </summary>
        private void UpdateTimeSpentInThisSession()
        {
            // Hours come from TotalHours rather than Hours, because Hours wraps back to zero after
            // a day.
            var timeDifference = DateTime.Now.Subtract(this._appStartTime);
            this.TotalTimeSpent = string.Format("{0:00}:{1:00}:{2:00}", (int)timeDifference.TotalHours, timeDifference.Minutes, timeDifference.Seconds);
            dbsiTotalTimeSpent.Content = this.TotalTimeSpent;
        }

        private void UpdateValuatorName()
        {
            // Fills the name text block; UpdateStatusBar puts the same text into the status-bar
            // item.
            tbkValuatorName.Text = GetValuatorCodeWithName();
        }
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ProductNameVersion.Text = "ePen v" + Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // The LoggedIn status is awaited before anything else. If it throws, the catch
                // skips every later step, so no view is shown and the timer never starts.
                var RecordsAffectedCount = await UpdateValuatorStatusAsync(Globals.CurrentValuator.Code, ValuatorStatuses.LoggedIn);
                RegisterGDPicture();
                // The popups for required details open before the status bar and the home view are
                // filled.
                LoadValuatorDetailsScreens();
                UpdateValuatorName();
                UpdateStatusBar();
                ShowHomeView();
                // Started last, so the clock only ticks once every step above has succeeded.
                ResetTimer();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "Window_Loaded");
            }           
        }

        /// <summary>
        /// async void, so an exception thrown after the await is not caught by the try block in
        /// Window_Loaded; its own catch shows it.
        /// </summary>
        private async void UpdateValuatorValuatedBookletSummary()
        {
            try
            {
                vwValuatorValuatedBookletSummaryModel valuatedBookletSummary = await GetValuatorValuatedBookletSummary();
                // Shows today's count over the overall count, so 5 today and 120 overall appear as
                // 5/120.
                dbsiTotalBookletsValuated.Content = string.Format("{0}/{1}", valuatedBookletSummary.TotalBookletValuatedToday, valuatedBookletSummary.TotalBookletValuated);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "UpdateValuatorValuatedBookletSummary");
            }
        }

        private void UpdateStatusBar()
        {
            dbsiValuatorName.Content = GetValuatorCodeWithName();
            // The valuation type keeps its previous content when the valuator has no current
            // setting.
            if (Globals.CurrentValuator.CurrentSetting != null) dbsiValuationType.Content = Globals.CurrentValuator.CurrentSetting.ValuationTypeCode;
            // This call is not awaited, so the clock below is set before the counts come back, and
            // any error is handled inside the call.
            UpdateValuatorValuatedBookletSummary();
            UpdateCurrentTime();
        }

        private void ShowHomeView()
        {
            var container = Bootstrapper.Container;
            // Views come from the Autofac container, so their dependencies are injected there.
            var homeView = container.Resolve<HomeView>();
            // The view is added on top of any existing children without removing them;
            // SavePendingInfoAsync later searches these children.
            grdViewer.Children.Add(homeView);
        }

        private void ShowValuationScreen()
        {
            var container = Bootstrapper.Container;
            var bookletHolderView = container.Resolve<BookletHolderView>();
            // Each start click adds another BookletHolderView to grdViewer.
            grdViewer.Children.Add(bookletHolderView);
        }

        /// <summary>
        /// Finds the BookletHolderView, whether HomeView holds it or it was added to grdViewer
        /// directly, and returns the result of its SavePendingsAsync; -1 when there is none.
        /// </summary>
        private async Task<int> SavePendingInfoAsync()
        {
            // Every child of grdViewer, and of HomeView's gridViewer, must be a UserControl or the
            // foreach cast throws. The search stops at the first BookletHolderView it finds, so
            // only that view saves its work.
            foreach (System.Windows.Controls.UserControl uc in grdViewer.Children)
            {
                if (uc.GetType() == typeof(HomeView))
                {
                    foreach (System.Windows.Controls.UserControl uc2 in ((HomeView)uc).gridViewer.Children)
                    {
                        if (uc2.GetType() == typeof(BookletHolderView))
                        {
                            return await ((BookletHolderView)uc2).SavePendingsAsync();
                        }
                    }
                }
                else if (uc.GetType() == typeof(BookletHolderView))
                {
                    return await ((BookletHolderView)uc).SavePendingsAsync();
                }
            }
            // btnClose_Click goes on to log out whatever value comes back, including this one.
            return -1;
        }

        private void ShowChangePassword(bool shouldValidateInputs)
        {
            var container = Bootstrapper.Container;
            var changePasswordView = container.Resolve<ChangePasswordView>();
            // LoadValuatorDetailsScreens passes true here, while the menu path through LoadScreen
            // passes false.
            changePasswordView.ShouldValidateInputs = shouldValidateInputs;
            Globals.LoadPopupWindow(changePasswordView, this, "Change Password", 350, 450);
        }

        private void ShowValuatorPersonalDetails(bool shouldValidateInputs)
        {
            var container = Bootstrapper.Container;
            var personalDetailsView = container.Resolve<UpdatePersonalDetailsView>();
            personalDetailsView.ShouldValidateInputs = shouldValidateInputs;
            Globals.LoadPopupWindow(personalDetailsView, this, "Personal Details", 350, 400);
        }

        private void ShowValuatorBankDetails(bool shouldValidateInputs)
        {
            var container = Bootstrapper.Container;
            var bankDetailsView = container.Resolve<UpdateBankDetailsView>();
            bankDetailsView.ShouldValidateInputs = shouldValidateInputs;
            Globals.LoadPopupWindow(bankDetailsView, this, "Bank Details", 350, 450);
        }

        private void ShowValuatorIdentityDetails(bool shouldValidateInputs)
        {
            var container = Bootstrapper.Container;
            var identityDetailsView = container.Resolve<UpdateIdDetailsView>();
            identityDetailsView.ShouldValidateInputs = shouldValidateInputs;
            Globals.LoadPopupWindow(identityDetailsView, this, "Identity Details", 350, 450);
        }

        /// <summary>
        /// Every menu path passes false for validation, and a Screens value not matched here does
        /// nothing.
        /// </summary>
        private void LoadScreen(Screens screen)
        {
            if(screen == Screens.ChangePassword)
            {
                ShowChangePassword(false);                
            }            
            else if (screen == Screens.ValuatorPersonalDetails)
            {
                ShowValuatorPersonalDetails(false);
            }
            else if (screen == Screens.ValuatorBankDetails)
            {
                ShowValuatorBankDetails(false);
            }
            else if (screen == Screens.ValuatorIdentityDetails)
            {
                ShowValuatorIdentityDetails(false);
            }
        }

        /// <summary>
        /// Pending work is saved before the valuator is logged out, so a failed save leaves him
        /// signed in. An exception in either step skips Exit, so the window stays open.
        /// </summary>
        private async void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var RecordsAffectedCount = await SavePendingInfoAsync();
                RecordsAffectedCount = await LogoutValuator(Globals.CurrentValuator.Code);
                // Exit sets CanClose, and Window_Closing then sends the Active status a second
                // time.
                Exit();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "btnClose_Click");
            }
            
        }

        /// <summary>
        /// When the close goes through, the logout task is started and not awaited; the 2-second
        /// sleep blocks the UI thread while the task runs. Because the UI thread is blocked, a
        /// continuation that needs the dispatcher cannot finish during the sleep.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (this.CanClose)
                {
                    var retVal = LogoutValuator(Globals.CurrentValuator.Code);
                    Thread.Sleep(2000);
                }
                // Only Exit sets CanClose, so any other close is cancelled, and no logout is sent
                // for it.
                else e.Cancel = true;
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "Window_Closing");
            }
        }

        /// <summary>
        /// Closes the entire screens
        /// </summary>
        public void Exit()
        {
            // Close failures are shown in a message, not thrown, so callers cannot tell whether
            // the window closed.
            try
            {
                // This must be set before Close, which raises Closing synchronously, and that
                // handler reads the flag.
                this.CanClose = true;
                this.Close();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "Exit");
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "Window_SizeChanged");
            }            
        }


        #region Activator Methods

        private void bbiStartValuation_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Shows the valuation view in grdViewer alongside any HomeView already there.
                ShowValuationScreen();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "bbiStartValuation_ItemClick");
            }
            
        }

        private void bbiDailyReport_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "bbiDailyReport_ItemClick");
            }
        }

        private void bbiValuatedBookletsReport_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "bbiValuatedBookletsReport_ItemClick");
            }
            
        }

        #endregion

        #region Private Helper Methods
        /// <summary>
        /// Runs before LoadValuatorDetailsScreens and ShowHomeView. A false result only shows a
        /// message box, and loading goes on.
        /// </summary>
        private void RegisterGDPicture()
        {
            LicenseManager oLicenseManager = new LicenseManager();
            bool bRegisterResult = oLicenseManager.RegisterKEY("YOUR-GDPICTURE-LICENSE-KEY");
            if (bRegisterResult == false) MessageBox.Show("The toolkit has NOT been unlocked.", "LicenseManager");
        }

        private void LoadValuatorDetailsScreens()
        {
            // Each owed detail opens its own popup with validation on, always in this order:
            // password, personal, identity, bank.
            if(Globals.CurrentValuator.ShouldChangePassword) ShowChangePassword(true);
            if(Globals.CurrentValuator.ShouldCollectPersonalDetails) ShowValuatorPersonalDetails(true);
            if(Globals.CurrentValuator.ShouldCollectIdentityDetails) ShowValuatorIdentityDetails(true);
            if(Globals.CurrentValuator.ShouldCollectBankDetails) ShowValuatorBankDetails(true);
        }

        /// <summary>
        /// Logout valuator by updating the valuator's status to active
        /// </summary>
        public async Task<int> LogoutValuator(string valuatorCode)
        {
            return await UpdateValuatorStatusAsync(valuatorCode, ValuatorStatuses.Active);
        }

        #endregion




        #region Menu Event Handlers

        private void Setting_Click(object sender, RoutedEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "Setting_Click");
            }
        }
        
        private void UpdatePersonalDetails_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each menu handler goes through LoadScreen, so these popups open without input
                // validation.
                LoadScreen(Screens.ValuatorPersonalDetails);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "UpdatePersonalDetails_Click");
            }
        }
        
        private void UpdateIdentityDetails_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadScreen(Screens.ValuatorIdentityDetails);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "UpdateIdentityDetails_Click");
            }
        }
        
        private void UpdateBankDetails_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadScreen(Screens.ValuatorBankDetails);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "UpdateBankDetails_Click");
            }
        }
        
        private void ChangePassword_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadScreen(Screens.ChangePassword);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "ChangePassword_Click");
            }
        }

        #endregion



        #region Timer
        /// <summary>
        /// DispatcherTimer raises Tick on the UI thread once a second, so the labels can be set
        /// directly. Booklet counts are not refreshed here; only UpdateStatusBar refreshes them.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                UpdateCurrentTime();
                UpdateTimeSpentInThisSession();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "Timer_Tick");
            }
        }
        #endregion
    }
}
