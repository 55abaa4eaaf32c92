/*
 * Hosts a WPF window built from its XAML in the constructor. Any exception from that build or from
 * the Loaded, SizeChanged and Closing handlers is caught and passed, with its message and the
 * method name, to Globals.ShowErrorMessage, so it does not propagate to the caller or the
 * dispatcher.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ePen.Views
{
    public partial class PopupWindow : Window
    {
       
        public PopupWindow()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // If InitializeComponent fails, the window object still exists after the message
                // is shown, but its XAML content may be only partly built.
                Globals.ShowErrorMessage(ex.Message, ".ctor");
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(Window_Loaded));
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(Window_SizeChanged));
            }
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(Window_Closing));
            }
        }
    }
}
