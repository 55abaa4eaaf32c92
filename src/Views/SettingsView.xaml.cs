namespace ePen.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsView"/> class.
        /// </summary>
        public SettingsView()
        {
            // Builds the XAML tree; the view defines only an empty grid, so nothing else needs
            // setting up here.
            InitializeComponent();
        }
    }
}
