/*
 * Popup page that offers the user actions on first launch: closing, opening a store via a message,
 * or importing subjects through a platform-registered importer. Each action first removes the
 * popup from PopupNavigation's stack without animation, then carries out its effect. The page
 * binds to itself, so its XAML can read IsInstalled.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using StudyPlanner.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FirstInstanceModal : PopupPage
    {
        public bool IsInstalled { get; set; }

        /// <summary>
        /// The flag is assigned before InitializeComponent, so it already holds its final value
        /// when the XAML is built.
        /// </summary>
        public FirstInstanceModal(bool isInstalled)
        {
            IsInstalled = isInstalled;

            InitializeComponent();

            // Binding expressions in the XAML resolve against this page rather than a separate
            // view model.
            BindingContext = this;
        }

        void CloseModal(System.Object sender, System.EventArgs e)
        {
            // The pop is not awaited, so the handler returns before the popup has finished
            // closing.
            PopupNavigation.Instance.PopAsync(false);
        }

        async void AppStoreClick(System.Object sender, System.EventArgs args)
        {
            // Awaiting the pop means subscribers handle the message only after the popup is gone.
            await PopupNavigation.Instance.PopAsync(false);

            MessagingCenter.Send<FirstInstanceModal>(this, Events.OPEN_MY_EXAMS_STORE);
        }

        void ImportClick(System.Object sender, System.EventArgs args)
        {
            // The importer is resolved before the pop starts, and the import then begins without
            // waiting for the popup to close.
            var subjectImporter = DependencyService.Get<ISubjectImporter>();
            PopupNavigation.Instance.PopAsync(false);
            subjectImporter.ImportFromMyExams();
        }

        /// <summary>
        /// Each lifecycle and animation override below only forwards to the base implementation.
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
    }
}
