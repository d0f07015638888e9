/*
 * Builds the priorities step page entirely in code: a navigation bar with help, previous and next
 * buttons, a three-step indicator with step 2 active, a Low/Medium/High scale, and a subject list
 * bound to Step2ViewModel. Current hands out one shared instance that is created on first use. The
 * constructor subscribes to REFRESH and queues a first load. Releasing a slider stores that
 * subject and broadcasts REFRESH, which this page also receives, so it reloads its own list.
 */
using StudyPlanner.Models;
using StudyPlanner.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step2Priority : ContentPage
    {
        private Grid Diagram;
        private Grid root;
        private ListView ListViewMenu;
        private Step2ViewModel viewModel;
        private static Step2Priority current;

        /// <summary>
        /// The one priorities page of the app, shared by the menu, the home page and the other
        /// steps.
        /// </summary>
        public static Step2Priority Current => current ?? (current = new Step2Priority());

        /// <summary>
        /// Previous and Next need the application's main page to be a MainPage; otherwise this is
        /// null.
        /// </summary>
        private MainPage RootPage => Application.Current.MainPage as MainPage;

		public Step2Priority()
		{
			// The UI is built first, so assigning BindingContext afterwards reaches every binding
			// set up in it.
			InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            BackgroundColor = Xamarin.Forms.Color.FromHex("#F7F7F7");
            BindingContext = viewModel = new Step2ViewModel();
            // The callback fires for REFRESH from any ContentPage, including this page's own
            // SaveSlider.
            MessagingCenter.Subscribe<ContentPage>(this, Events.REFRESH, async (page) => await viewModel.Refresh(this));
            // The first load is queued and not awaited, so the constructor returns before the
            // subjects arrive.
            Device.InvokeOnMainThreadAsync(() => viewModel.Refresh(this));
		}

        /// <summary>
        /// Each row gets a new template object tied to this page, so its slider events reach this
        /// instance.
        /// </summary>
        object LoadSubjectTemplate() => new SubjectPriorityTemplate { root = this }.LoadDataTemplate();

        private sealed partial class SubjectPriorityTemplate
        {
            internal Step2Priority root;
        }

        /// <summary>
        /// Stores the subject's priority once the slider is released.
        /// </summary>
        async void SaveSlider(object sender, EventArgs e)
        {
            // The slider's BindingContext is its row's subject, and the two-way binding has
            // already put the new priority into it.
            await viewModel.DataStore.Update((Models.Entities.Subject)((Slider)sender).BindingContext);
            MessagingCenter.Send<ContentPage>(this, Events.REFRESH);
        }

        /// <summary>
        /// Keeps the priority a whole number while the slider moves.
        /// </summary>
        void SliderChanged(object sender, ValueChangedEventArgs e)
        {
            ((Slider)sender).Value = Math.Round(e.NewValue);
        }

        /// <summary>
        /// The subject area's list and its no-subjects panel sit in the same row, and the panel
        /// covers the list while HasNoSubjects is true.
        /// </summary>
        void InitializeComponent()
        {
            NavigationPage.SetHasBackButton(this, false);
            this.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.FromHex("#222222"));

            // Navigation bar
            var titleView = new Grid();
            titleView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            titleView.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            titleView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            titleView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            titleView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            var titleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = (Style)FindResource("NavbarHeading")
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            Grid.SetColumn(titleLabel, 0);
            titleView.Children.Add(titleLabel);

            var helpButton = new Button
            {
                Text = "\uF059",
                Style = (Style)FindResource("NavBarButton")
            };
            helpButton.Clicked += ShowHelp;
            AutomationProperties.SetName(helpButton, "Help");
            Grid.SetColumn(helpButton, 1);
            Grid.SetRow(helpButton, 0);
            titleView.Children.Add(helpButton);

            var previousButton = new Button
            {
                Text = "\uF137",
                IsVisible = true,
                Style = (Style)FindResource("NavBarButton")
            };
            previousButton.Clicked += Previous;
            AutomationProperties.SetName(previousButton, "Previous Page");
            Grid.SetColumn(previousButton, 2);
            Grid.SetRow(previousButton, 0);
            titleView.Children.Add(previousButton);

            var nextButton = new Button
            {
                Text = "\uF138",
                IsVisible = true,
                Style = (Style)FindResource("NavBarButton")
            };
            nextButton.Clicked += Next;
            AutomationProperties.SetName(nextButton, "Next Page");
            Grid.SetColumn(nextButton, 3);
            Grid.SetRow(nextButton, 0);
            titleView.Children.Add(nextButton);

            NavigationPage.SetTitleView(this, titleView);

            // Page content
            var content = new Grid();
            content.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
            content.GestureRecognizers.Add(new SwipeGestureRecognizer());
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Step indicator
            var stepsStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 50
            };
            Grid.SetRow(stepsStack, 0);

            var stepsGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 1,
                Padding = new Thickness(0, 0, 0, 1)
            };
            stepsGrid.SetOnAppTheme(BackgroundColorProperty, FindResource("ColorLightGreyLight"), FindResource("ColorLightGreyDark"));
            stepsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            stepsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            stepsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            stepsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            stepsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var firstStep = CreateStep("Step1", "StepInActive", 0.2, "Step2FirstStep");
            Grid.SetRow(firstStep, 0);
            Grid.SetColumn(firstStep, 0);
            stepsGrid.Children.Add(firstStep);

            var middleStep = CreateStep("Step2", "StepActive", 0.5, "Step2MiddleStep");
            Grid.SetRow(middleStep, 0);
            Grid.SetColumn(middleStep, 1);
            stepsGrid.Children.Add(middleStep);

            var finalStep = CreateStep("Step3", "StepInActive", 0.8, "Step2FinalStep");
            Grid.SetRow(finalStep, 0);
            Grid.SetColumn(finalStep, 2);
            stepsGrid.Children.Add(finalStep);

            stepsStack.Children.Add(stepsGrid);
            content.Children.Add(stepsStack);

            // Priority scale
            var diagramStack = new StackLayout();
            Grid.SetRow(diagramStack, 1);
            diagramStack.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.FromHex("#222222"));

            Diagram = new Grid
            {
                Margin = new Thickness(16),
                ColumnSpacing = 1
            };
            Diagram.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Diagram.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Diagram.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Diagram.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Diagram.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var lowLabel = CreateIndicator("Low", LayoutOptions.StartAndExpand);
            Grid.SetColumn(lowLabel, 0);
            Grid.SetRow(lowLabel, 0);
            Diagram.Children.Add(lowLabel);

            var mediumLabel = CreateIndicator("Medium", LayoutOptions.CenterAndExpand);
            Grid.SetColumn(mediumLabel, 1);
            Grid.SetRow(mediumLabel, 0);
            Diagram.Children.Add(mediumLabel);

            var highLabel = CreateIndicator("High", LayoutOptions.EndAndExpand);
            Grid.SetColumn(highLabel, 2);
            Grid.SetRow(highLabel, 0);
            Diagram.Children.Add(highLabel);

            var lowBar = CreatePriorityBar("ColorSuccessLight", "ColorSuccessDark", new CornerRadius(5, 0, 5, 0));
            Grid.SetColumn(lowBar, 0);
            Grid.SetRow(lowBar, 1);
            Diagram.Children.Add(lowBar);

            var mediumBar = CreatePriorityBar("ColorWarningLight", "ColorWarningDark", new CornerRadius(0));
            Grid.SetColumn(mediumBar, 1);
            Grid.SetRow(mediumBar, 1);
            Diagram.Children.Add(mediumBar);

            var highBar = CreatePriorityBar("ColorDangerLight", "ColorDangerDark", new CornerRadius(0, 5, 0, 5));
            Grid.SetColumn(highBar, 2);
            Grid.SetRow(highBar, 1);
            Diagram.Children.Add(highBar);

            diagramStack.Children.Add(Diagram);
            content.Children.Add(diagramStack);

            // Subjects
            root = new Grid();
            Grid.SetRow(root, 2);
            root.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            ListViewMenu = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                SelectionMode = ListViewSelectionMode.None,
                HasUnevenRows = true,
                Margin = new Thickness(0, 16, 0, 0),
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(LoadSubjectTemplate)
            };
            ListViewMenu.SetBinding(ListView.ItemsSourceProperty, "Subjects");
            ListViewMenu.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
            Grid.SetRow(ListViewMenu, 0);
            root.Children.Add(ListViewMenu);

            var noSubjectsGrid = new Grid();
            noSubjectsGrid.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
            noSubjectsGrid.SetBinding(IsVisibleProperty, "HasNoSubjects");
            noSubjectsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var warningStack = new StackLayout { Style = (Style)FindResource("WarningStack") };
            Grid.SetRow(warningStack, 0);

            var warningIcon = new Label { Text = "\uF05A" };
            warningIcon.SetOnAppTheme(Label.TextColorProperty, FindResource("ColorLightGreyLight"), FindResource("ColorLightGreyDark"));
            warningIcon.Style = (Style)FindResource("WarningIcon");
            warningStack.Children.Add(warningIcon);

            var warningTitle = new Label();
            warningTitle.SetBinding(Label.TextProperty, "NoSubjectTitle");
            warningTitle.Style = (Style)FindResource("WarningTitle");
            warningStack.Children.Add(warningTitle);

            var warningContent = new Label();
            warningContent.SetBinding(Label.TextProperty, "NoSubjectContent");
            warningContent.Style = (Style)FindResource("WarningContent");
            warningStack.Children.Add(warningContent);

            noSubjectsGrid.Children.Add(warningStack);
            root.Children.Add(noSubjectsGrid);
            content.Children.Add(root);

            Content = content;
        }

        AbsoluteLayout CreateStep(string lineStyle, string circleStyle, double position, string numberStyle)
        {
            var step = new AbsoluteLayout { Style = (Style)FindResource("StepLayout") };

            step.Children.Add(new BoxView { Style = (Style)FindResource(lineStyle) });

            var circle = new Frame
            {
                Style = (Style)FindResource(circleStyle),
                Content = new Frame { Style = (Style)FindResource("StepActiveInner") }
            };
            // The circle and the number share the same bounds, and the number is added later, so
            // it draws on top of the circle.
            AbsoluteLayout.SetLayoutBounds(circle, new Rectangle(position, 0.5, 36, 36));
            step.Children.Add(circle);

            var number = new Label();
            // A dynamic resource lets the number's style follow later changes to that resource.
            number.SetDynamicResource(StyleProperty, numberStyle);
            AbsoluteLayout.SetLayoutBounds(number, new Rectangle(position, 0.5, 36, 36));
            step.Children.Add(number);

            return step;
        }

        Label CreateIndicator(string text, LayoutOptions horizontalOptions)
        {
            return new Label
            {
                Text = text,
                Style = (Style)FindResource("Indicator"),
                HorizontalOptions = horizontalOptions
            };
        }

        BoxView CreatePriorityBar(string lightColorKey, string darkColorKey, CornerRadius cornerRadius)
        {
            var bar = new BoxView
            {
                CornerRadius = cornerRadius,
                HeightRequest = 10,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Only the outer ends of the low and high bars are rounded, so the three bars read as
            // one scale.
            bar.SetOnAppTheme(BoxView.ColorProperty, FindResource(lightColorKey), FindResource(darkColorKey));
            return bar;
        }

        object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // Unlike Resource<T>, a key missing from both dictionaries makes the indexer throw
            // KeyNotFoundException.
            return Application.Current.Resources[key];
        }

        # region Shared Layout

        async void ShowHelp(object sender, EventArgs e)
        {
            // Help is pushed onto this page's own navigation stack.
            await Navigation.PushAsync(new Help());
        }

        async void CloseStep(object sender, EventArgs e)
        {
        
        }

        async void Previous(object sender, EventArgs e)
        {
            // Previous and Next switch steps through MainPage's menu navigation rather than this
            // page's stack.
            await RootPage.NavigateFromMenu((int)MenuItemType.Subjects);
        }

        async void Next(object sender, EventArgs e)
        {
            await RootPage.NavigateFromMenu((int)MenuItemType.Availability);
        }

        #endregion
    }
}
