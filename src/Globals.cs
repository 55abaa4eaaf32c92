/*
 * Holds process-wide static state shared by the whole application: the API path, authentication
 * token, current valuator and login time, with no locking or validation. Also offers helpers that
 * show themed message boxes, host a user control in a modal borderless popup, and convert colors
 * between packed 32-bit ARGB integers, WPF media colors and GDI+ drawing colors.
 */
using ePen.Models;
using ePen.Views;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ePen
{
    public static class Globals
    {
        #region Variables
        
        private static string _apiPath;
        private static string _authToken;

        public static ValuatorModel CurrentValuator;
        public static DateTime LoggedInTime;

        #endregion

        #region Functions

        public static MessageBoxResult ShowMessage(string message, MessageBoxButton button, MessageBoxImage image)
        {
            // Returns the button the user picked so callers can branch on it.
            return DevExpress.Xpf.Core.ThemedMessageBox.Show("AlraLia", message, button, image);
        }

        /// <summary>
        /// The compiler fills functionName with the calling member's name, so the title shows where
        /// the error came from.
        /// </summary>
        public static void ShowErrorMessage(string message, [CallerMemberName]string functionName = "")
        {
            // Any exception from showing the box is swallowed, so reporting an error never throws
            // to the caller.
            try
            {
                DevExpress.Xpf.Core.ThemedMessageBox.Show($"ePen - {functionName}", message, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            catch { }
        }

        public static void ShowInformationMessage(string message)
        {
            DevExpress.Xpf.Core.ThemedMessageBox.Show("ePen", message, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public static void LoadPopupWindow(UserControl userControl, Window parentWindow, string title, double height, double width)
        {
            var popupWindow = new PopupWindow();
            // The control is added to the popup's grid before the window is sized and shown.
            popupWindow.grdViewer.Children.Add(userControl);

            popupWindow.WindowState = WindowState.Normal;
            popupWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popupWindow.Owner = parentWindow;
            popupWindow.Height = height;
            popupWindow.Width = width;
            popupWindow.Title = title;
            popupWindow.WindowStyle = WindowStyle.None;
            popupWindow.ResizeMode = ResizeMode.NoResize;
            // Blocks until the popup closes.
            popupWindow.ShowDialog();
        }

        #endregion

        #region Helper Functions

        public static int ColorToInt(System.Windows.Media.Color color)
        {
            // Bytes are promoted to int before shifting; for example A=255, R=16, G=32, B=48 packs
            // to 0xFF102030, which becomes -15720400, so any alpha of 128 or more gives a negative
            // int.
            uint argb = (uint)((color.A << 24) | (color.R << 16) | (color.G << 8) | (color.B << 0));

            return (int)argb;
        }

        public static System.Windows.Media.Color IntToColor(int colorCode)
        {
            // Masking each byte after the shift makes negative codes round-trip: -15720400 unpacks
            // to A=255, R=16, G=32, B=48.
            return System.Windows.Media.Color.FromArgb((byte)((colorCode >> 24) & 0xFF), (byte)((colorCode >> 16) & 0xFF), (byte)((colorCode >> 8) & 0xFF), (byte)(colorCode & 0xFF));
        }

        public static System.Drawing.Color ToDrawingColor(System.Windows.Media.Color mediaColor)
        {
            // Copies the four channels one for one, so nothing is lost either way.
            return System.Drawing.Color.FromArgb(mediaColor.A, mediaColor.R, mediaColor.G, mediaColor.B);
        }

        public static System.Windows.Media.Color ToMediaColor(System.Drawing.Color drawingColor)
        {
            return System.Windows.Media.Color.FromArgb(drawingColor.A, drawingColor.R, drawingColor.G, drawingColor.B);
        }

        #endregion

        #region Properties

        public static string APIPath { get { return _apiPath; } set { _apiPath = value; } }

        public static string AuthenticationToken
        {
            get { return _authToken; }
            set
            {
                _authToken = value;
            }
        }

        #endregion
    }
}
