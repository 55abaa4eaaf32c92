/*
 * Hosts the main screens in one grid and switches among them as the side menu reports a caption.
 * Each caption maps to a screen. If a view of that exact type is already a child of the grid, it
 * is moved to the end of the children, where a Grid draws it above the others. Otherwise a new
 * view is resolved from the Autofac container and added. Views are kept rather than replaced, so
 * each screen keeps its state between visits. The Valuation caption opens either the valuation or
 * the retotalling view, depending on the valuator's first setting.
 */
using Autofac;
using ePen.Helpers;
using ePen.Models;
using ePen.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ePen.Views
{
    /// <summary>
    /// Interaction logic for HomeView.xaml
    /// </summary>
    public partial class HomeView : UserControl
    {
        /// <summary>
        /// Each member is matched to exactly one view type in ActivateScreen. RetotallingScreen has
        /// no caption of its own and is reached through the Valuation caption.
        /// </summary>
        private enum Screens
        {
            ValuationScreen = 1,
            Dashboard = 2,
            Reports = 3,
            Settings = 4,
            Feedback = 5,
            RetotallingScreen = 6
        }

        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the HomeView class.
        /// </summary>
        public HomeView()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns true after the first child whose exact type matches the screen has been moved to
        /// the end. Because it returns at once, the loop never continues over the collection it
        /// just changed. Returns false when no such child exists, and the caller then creates one.
        /// Subclasses of a view type do not match, because the types are compared with ==.
        /// </summary>
        private bool ActivateScreen(Screens screen)
        {
            foreach (UIElement childForm in gridViewer.Children)
            {
                if (screen == Screens.ValuationScreen && childForm.GetType() == typeof(BookletHolderView))
                {
                    // The element is removed before it is re-added because a UIElement can have
                    // only one parent. Adding it while it is still a child would throw.
                    gridViewer.Children.Remove(childForm);
                    gridViewer.Children.Add(childForm);
                    return true;
                }
                else if (screen == Screens.RetotallingScreen && childForm.GetType() == typeof(RetotallingView))
                {
                    gridViewer.Children.Remove(childForm);
                    gridViewer.Children.Add(childForm);
                    return true;
                }
                else if (screen == Screens.Dashboard && childForm.GetType() == typeof(DashboardView))
                {
                    gridViewer.Children.Remove(childForm);
                    gridViewer.Children.Add(childForm);
                    return true;
                }
               
                else if (screen == Screens.Reports && childForm.GetType() == typeof(ReportsView))
                {
                    gridViewer.Children.Remove(childForm);
                    gridViewer.Children.Add(childForm);
                    return true;
                }

                else if (screen == Screens.Settings && childForm.GetType() == typeof(SettingsView))
                {
                    gridViewer.Children.Remove(childForm);
                    gridViewer.Children.Add(childForm);
                    return true;
                }

                else if (screen == Screens.Feedback && childForm.GetType() == typeof(FeedbackView))
                {
                    gridViewer.Children.Remove(childForm);
                    gridViewer.Children.Add(childForm);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Captions must equal the menu texts exactly, and an unknown caption does nothing. For
        /// Valuation, an empty settings list throws. Only the first setting's process type is
        /// consulted, and if it is neither Valuation nor Retotalling, no view is shown.
        /// </summary>
        private void ShowView(string menuCaption)
        {
            if (menuCaption == "Dashboard")
                ShowDashboardView();
            else if (menuCaption == "Valuation")
            {
                if (Globals.CurrentValuator.Settings.Count == 0)
                {
                    throw new Exception("No Valuation Setting has been found.");
                }
                if (Globals.CurrentValuator.Settings.FirstOrDefault().ValuationType.ProcessType == ValuationProcessTypes.Valuation)
                {
                    ShowValuationView();
                }
                else if (Globals.CurrentValuator.Settings.FirstOrDefault().ValuationType.ProcessType == ValuationProcessTypes.Retotalling)
                {
                    ShowRetotallingView();
                }
            }
            else if (menuCaption == "Reports")
                ShowReportsView();
            else if (menuCaption == "Settings")
                ShowSettingsView();
            else if (menuCaption == "Feedback")
                ShowFeedbackView();
        }

        private void ShowDashboardView()
        {
            if (ActivateScreen(Screens.Dashboard))
                return;

            // The view is built by the container with its dependencies. After this first add,
            // later visits reuse it through ActivateScreen.
            IContainer container = Bootstrapper.Container;
            var dashboardView = container.Resolve<DashboardView>();
            gridViewer.Children.Add(dashboardView);
        }

        private void ShowValuationView()
        {
            if (ActivateScreen(Screens.ValuationScreen))
                return;

            IContainer container = Bootstrapper.Container;
            var bookletHolderView = container.Resolve<BookletHolderView>();
            gridViewer.Children.Add(bookletHolderView);
        }
        private void ShowRetotallingView()
        {
            if (ActivateScreen(Screens.RetotallingScreen))
                return;

            IContainer container = Bootstrapper.Container;
            var retotallingView = container.Resolve<RetotallingView>();
            gridViewer.Children.Add(retotallingView);
        }
        private void ShowReportsView()
        {
            if (ActivateScreen(Screens.Reports))
                return;

            IContainer container = Bootstrapper.Container;
            var reportsView = container.Resolve<ReportsView>();
            gridViewer.Children.Add(reportsView);
        }
        private void ShowSettingsView()
        {
            if (ActivateScreen(Screens.Settings))
                return;

            IContainer container = Bootstrapper.Container;
            var settingsView = container.Resolve<SettingsView>();
            gridViewer.Children.Add(settingsView);
        }
        private void ShowFeedbackView()
        {
            if (ActivateScreen(Screens.Feedback))
                return;

            IContainer container = Bootstrapper.Container;
            var feedbackView = container.Resolve<FeedbackView>();
            gridViewer.Children.Add(feedbackView);
        }


        #endregion

        #region EVENT HANDLERS
       
        /// <summary>
        /// e is the caption text of the selected menu item. Any error from switching or building a
        /// view, including a missing valuation setting, is shown as a message, and the screen on
        /// top stays as it was.
        /// </summary>
        private void MenuView_MenuSelectionChanged(object sender, string e)
        {
            try
            {
                ShowView(e);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(MenuView_MenuSelectionChanged));
            }
        }

        #endregion
    }
}
