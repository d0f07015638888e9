/*
 * A popup that offers two ways to add subjects and reports the choice through MessagingCenter. The
 * page is its own binding context, so the bound command runs onTabPressed with a string parameter.
 * That handler sends the message matching "import" or "manual" and then closes the popup without
 * animation. The lifecycle and animation overrides only forward to the base page.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddSubjectsPopup : PopupPage
    {
        public ICommand TabButtonPressed { get; }

        public AddSubjectsPopup()
        {
            InitializeComponent();

            // Assigned before BindingContext is set because this get-only property raises no
            // change notification, so bindings must find it already in place when the context is
            // applied.
            TabButtonPressed = new Command(onTabPressed);

            BindingContext = this;

            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            // On iOS the popup's system padding covers only the left and right sides, alongside
            // the safe-area setting above.
            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                popup.SystemPaddingSides =
                    Rg.Plugins.Popup.Enums.PaddingSide.Left |
                    Rg.Plugins.Popup.Enums.PaddingSide.Right;
        }

        private void onTabPressed(object obj)
        {
            // A null or non-string parameter leaves param null, and the Equals call below then
            // throws; any other string matches neither branch and leaves the popup open.
            var param = obj as string;

            // Import button pressed
            if (param.Equals("import"))
            {
                // MessagingCenter runs its subscribers synchronously, so listeners react before
                // the popup is popped; PopAsync is not awaited, and false skips the closing
                // animation.
                MessagingCenter.Send(this, Events.ADD_SUBJECTS_IMPORT);
                PopupNavigation.Instance.PopAsync(false);
            }
            // Add manual button pressed
            else if (param.Equals("manual"))
            {
                MessagingCenter.Send(this, Events.ADD_SUBJECTS_MANUAL);
                PopupNavigation.Instance.PopAsync(false);
            }
        }

        /// <summary>
        /// These overrides add no behaviour of their own and keep the base class's timing and
        /// results.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override void OnAppearingAnimationBegin()
        {
            base.OnAppearingAnimationBegin();
        }
        protected override void OnAppearingAnimationEnd()
        {
            base.OnAppearingAnimationEnd();
        }

        protected override void OnDisappearingAnimationBegin()
        {
            base.OnDisappearingAnimationBegin();
        }

        protected override void OnDisappearingAnimationEnd()
        {
            base.OnDisappearingAnimationEnd();
        }

        protected override System.Threading.Tasks.Task OnAppearingAnimationBeginAsync()
        {
            return base.OnAppearingAnimationBeginAsync();
        }

        protected override System.Threading.Tasks.Task OnAppearingAnimationEndAsync()
        {
            return base.OnAppearingAnimationEndAsync();
        }

        protected override System.Threading.Tasks.Task OnDisappearingAnimationBeginAsync()
        {
            return base.OnDisappearingAnimationBeginAsync();
        }

        protected override System.Threading.Tasks.Task OnDisappearingAnimationEndAsync()
        {
            return base.OnDisappearingAnimationEndAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            // Return false if you don't want to close this popup page when a back button is pressed
            return base.OnBackButtonPressed();
        }

        protected override bool OnBackgroundClicked()
        {
            // Return false if you don't want to close this popup page when a background of the popup page is clicked
            return base.OnBackgroundClicked();
        }
    }
}
