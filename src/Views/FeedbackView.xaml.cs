using System.Windows.Controls;


namespace ePen.Views
{
    /// <summary>
    /// Interaction logic for FeedbackView.xaml
    /// </summary>
    public partial class FeedbackView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the FeedbackView class.
        /// </summary>
        public FeedbackView()
        {
            // Created through the container and cached in the home grid after first use.
            InitializeComponent();
        }

        #endregion
    }
}
