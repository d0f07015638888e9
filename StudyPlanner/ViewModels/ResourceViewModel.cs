/*
 * Gives the Guides page a fixed list of four titled guide links and a command that opens one of
 * two external destinations in the browser. The store link it opens is chosen by the device
 * platform.
 */
using System.Collections.Generic;
using System.Windows.Input;
using StudyPlanner.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace StudyPlanner.ViewModels
{
    /// <summary>
    /// The study guides and the two app links of the Guides page.
    /// </summary>
    public class ResourceViewModel : BaseViewModel
    {
        /// <summary>
        /// A plain List built once in the constructor; it raises no collection-change
        /// notifications, so later edits would not reach the view.
        /// </summary>
        public List<ResourceMenuItem> Items { get; }

        /// <summary>
        /// Opens an app link: "myexams" or "mysqa".
        /// </summary>
        public ICommand TabButtonPressed { get; }

        public ResourceViewModel()
        {
            Title = "Guides";
            Items = new List<ResourceMenuItem>
            {
                new ResourceMenuItem { Title = "Planning your revision", Url = "https://www.exam-board.example/guides/planning-revision" },
                new ResourceMenuItem { Title = "Preparing for exams", Url = "https://www.exam-board.example/guides/preparing-for-exams" },
                new ResourceMenuItem { Title = "On the day of the exam", Url = "https://www.exam-board.example/guides/exam-day" },
                new ResourceMenuItem { Title = "Past papers and marking instructions", Url = "https://www.exam-board.example/guides/past-papers" }
            };
            // "myexams" opens the Play Store constant on Android and the Apple one on every other
            // platform. Any other parameter, null included, opens the fixed web page.
            TabButtonPressed = new Command<string>(async app => await Browser.OpenAsync(app == "myexams"
                ? (DeviceInfo.Platform == DevicePlatform.Android ? Constants.PlayStoreUrl : Constants.AppleStoreUrl)
                : "https://www.exam-board.example/myelnorio"));
        }
    }
}
