using Xamarin.Forms;

namespace StudyPlanner.ViewModels
{
    /// <summary>
    /// Shows HTML built in the app in a web view.
    /// </summary>
    public class OfflineWebViewViewModel : BaseViewModel
    {
        public HtmlWebViewSource Html { get; }

        public OfflineWebViewViewModel(string html)
        {
            Html = new HtmlWebViewSource { Html = html };
        }
    }
}
