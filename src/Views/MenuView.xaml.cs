/*
 * A side menu that turns a list selection into its caption text and raises MenuSelectionChanged
 * with it. HomeView uses that caption to pick a screen. The open and close buttons swap visibility
 * with each other, and the control's width follows its menu grid whenever the grid resizes.
 */
using ePen.Models;
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace ePen.Views
{
    /// <summary>
    /// Interaction logic for MenuView.xaml
    /// </summary>
    public partial class MenuView : UserControl
    {
        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the MenuView class.
        /// </summary>
        public MenuView()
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

        #endregion

        #region Public Events

        public event EventHandler<string> MenuSelectionChanged;

        #endregion

        #region Private Methods

        /// <summary>
        /// Takes the first added item. It expects a ListViewItem whose content is a StackPanel with
        /// the caption TextBlock as its second child (index 1). Any other layout throws, and the
        /// handler shows that as an error.
        /// </summary>
        private string GetSelectedMenuText(IList selectedItems)
        {
            ListViewItem li = (ListViewItem)selectedItems[0];
            return ((TextBlock)((StackPanel)li.Content).Children[1]).Text;
        }

        #endregion

        #region EVENT HANDLERS

        private void btnCloseMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Exactly one of the open and close buttons is visible at a time; each click swaps
                // them.
                this.btnOpenMenu.Visibility = Visibility.Visible;
                this.btnCloseMenu.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(btnCloseMenu_Click));
            }
        }

        private void btnOpenMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.btnCloseMenu.Visibility = Visibility.Visible;
                this.btnOpenMenu.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(btnOpenMenu_Click));
            }
        }

        private void MenuItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A change that only removes items, such as clearing the selection, is ignored.
                if (e.AddedItems.Count == 0) return;
                var selectedCaption = GetSelectedMenuText(e.AddedItems);
                // Copying the delegate to a local keeps the null check and the call on the same
                // value. With no subscribers, nothing is raised.
                var eventHandler = MenuSelectionChanged;
                eventHandler?.Invoke(this, selectedCaption);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(MenuItem_SelectionChanged));
            }
        }

        private void grdMenu_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Copies the grid's new width onto the control, so the space the menu takes in its
                // parent tracks the grid.
                this.Width = e.NewSize.Width;
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(grdMenu_SizeChanged));
            }
        }

        #endregion
    }
}
