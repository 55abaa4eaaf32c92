using ePen.Models;
using ePen.Models.Enums;
using ePen.Services;
using System.Windows.Controls;

namespace ePen.Views
{
    /// <summary>
    /// Interaction logic for DashboardView.xaml
    /// </summary>
    public partial class DashboardView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DashboardView class.
        /// </summary>
        public DashboardView()
        {
            // Created through the container and cached in the home grid after first use.
            InitializeComponent();
        }

        #endregion
    }
}
