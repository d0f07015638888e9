/*
 * Builds the subjects page in code: a title bar whose normal and edit-mode button rows are
 * switched by bindings, a three-step progress strip, a grouped subject list, an empty-state
 * warning, action buttons and a hidden update overlay. The root grid, list and overlay are kept in
 * fields for other code.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views/Step1Subjects.xaml")]
    public partial class Step1Subjects : global::Xamarin.Forms.ContentPage {
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            NavigationPage.SetHasBackButton(this, false);
            this.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));

            // Title bar
            var titleBar = new Grid();

            var navigationBar = new Grid();
            navigationBar.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            navigationBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            navigationBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            navigationBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            navigationBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            var titleLabel = new Label();
            titleLabel.SetBinding(Label.TextProperty, "Title");
            titleLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            titleLabel.Style = (Style)FindStaticResource("NavbarHeading");
            Grid.SetColumn(titleLabel, 0);
            navigationBar.Children.Add(titleLabel);

            var helpButton = new Button { Text = "\uF059" };
            Grid.SetColumn(helpButton, 1);
            Grid.SetRow(helpButton, 0);
            helpButton.Clicked += ShowHelp;
            helpButton.Style = (Style)FindStaticResource("NavBarButton");
            navigationBar.Children.Add(helpButton);

            var editButton = new Button { Text = "\uF044" };
            Grid.SetColumn(editButton, 2);
            Grid.SetRow(editButton, 0);
            editButton.SetBinding(VisualElement.IsVisibleProperty, "EditEnabled");
            editButton.Clicked += EditClicked;
            editButton.Style = (Style)FindStaticResource("NavBarButton");
            AutomationProperties.SetName(editButton, "Edit subjects");
            navigationBar.Children.Add(editButton);

            var nextButton = new Button { Text = "\uF138" };
            Grid.SetColumn(nextButton, 3);
            Grid.SetRow(nextButton, 0);
            nextButton.IsVisible = true;
            nextButton.Style = (Style)FindStaticResource("NavBarButton");
            AutomationProperties.SetName(nextButton, "Next Page");
            nextButton.Clicked += Next;
            navigationBar.Children.Add(nextButton);

            titleBar.Children.Add(navigationBar);

            var editBar = new Grid();
            editBar.HorizontalOptions = LayoutOptions.EndAndExpand;
            editBar.SetBinding(VisualElement.IsVisibleProperty, "IsEditModeOn");
            if (Device.RuntimePlatform == Device.iOS) {
                editBar.Padding = new Thickness(0, 0, 0, 4);
            }
            else if (Device.RuntimePlatform == Device.Android) {
                editBar.Padding = new Thickness(0, 0, 0, 0);
            }
            editBar.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            editBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            editBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var cancelButton = new Button { Text = "\uF00D" };
            Grid.SetColumn(cancelButton, 0);
            Grid.SetRow(cancelButton, 0);
            cancelButton.FontSize = 25;
            cancelButton.Style = (Style)FindStaticResource("NavBarButton");
            cancelButton.Clicked += CancelClicked;
            editBar.Children.Add(cancelButton);

            var saveButton = new Button { Text = "\uF00C" };
            Grid.SetColumn(saveButton, 1);
            Grid.SetRow(saveButton, 0);
            saveButton.FontSize = 22;
            saveButton.Style = (Style)FindStaticResource("NavBarButton");
            saveButton.Clicked += SaveClicked;
            AutomationProperties.SetName(saveButton, "tick icon");
            editBar.Children.Add(saveButton);

            titleBar.Children.Add(editBar);
            NavigationPage.SetTitleView(this, titleBar);

            // Page content
            var pageGrid = new Grid();
            pageGrid.VerticalOptions = LayoutOptions.FillAndExpand;
            pageGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var stepsContainer = new StackLayout();
            Grid.SetRow(stepsContainer, 0);
            stepsContainer.HorizontalOptions = LayoutOptions.End;
            stepsContainer.HeightRequest = 50;

            var stepsGrid = new Grid();
            stepsGrid.ColumnSpacing = 0;
            stepsGrid.RowSpacing = 1;
            stepsGrid.Padding = new Thickness(0, 0, 0, 1);
            stepsGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)FindStaticResource("ColorLightGreyLight"),
                (Color)FindStaticResource("ColorLightGreyDark"));
            stepsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            stepsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            stepsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            stepsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            stepsGrid.Children.Add(CreateStep(0, "Step1", "StepActive", 0.2, "Step1FirstStep"));
            stepsGrid.Children.Add(CreateStep(1, "Step2", "StepInActive", 0.5, "Step1MiddleStep"));
            stepsGrid.Children.Add(CreateStep(2, "Step3", "StepInActive", 0.8, "Step1FinalStep"));

            stepsContainer.Children.Add(stepsGrid);
            pageGrid.Children.Add(stepsContainer);

            var rootGrid = new Grid();
            Grid.SetRow(rootGrid, 1);
            rootGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var subjectsView = new ListView();
            subjectsView.HasUnevenRows = true;
            Grid.SetRow(subjectsView, 0);
            subjectsView.SetBinding(ListView.ItemsSourceProperty, "Subjects");
            subjectsView.SeparatorVisibility = SeparatorVisibility.None;
            subjectsView.VerticalOptions = LayoutOptions.FillAndExpand;
            subjectsView.ItemSelected += ItemSelected;
            subjectsView.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));

            var groupHeaderLoader = new SubjectGroupHeaderTemplate { root = this };
            var groupHeaderTemplate = new DataTemplate(groupHeaderLoader.LoadDataTemplate);
            groupHeaderLoader.parentValues = new object[] { groupHeaderTemplate, subjectsView, rootGrid, pageGrid, this };
            subjectsView.GroupHeaderTemplate = groupHeaderTemplate;

            var itemLoader = new SubjectItemTemplate { root = this };
            var itemTemplate = new DataTemplate(itemLoader.LoadDataTemplate);
            itemLoader.parentValues = new object[] { itemTemplate, subjectsView, rootGrid, pageGrid, this };
            subjectsView.ItemTemplate = itemTemplate;

            rootGrid.Children.Add(subjectsView);

            var noSubjectsGrid = new Grid();
            noSubjectsGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
            noSubjectsGrid.SetBinding(VisualElement.IsVisibleProperty, "HasNoSubjects");
            noSubjectsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var warningStack = new StackLayout();
            Grid.SetRow(warningStack, 0);
            warningStack.Style = (Style)FindStaticResource("WarningStack");

            var warningIcon = new Label { Text = "\uF05A" };
            warningIcon.SetAppThemeColor(Label.TextColorProperty,
                (Color)FindStaticResource("ColorLightGreyLight"),
                (Color)FindStaticResource("ColorLightGreyDark"));
            warningIcon.Style = (Style)FindStaticResource("WarningIcon");
            warningStack.Children.Add(warningIcon);

            var warningTitle = new Label();
            warningTitle.SetBinding(Label.TextProperty, "WarningTitle");
            warningTitle.Style = (Style)FindStaticResource("WarningTitle");
            warningStack.Children.Add(warningTitle);

            var warningContent = new Label();
            warningContent.SetBinding(Label.TextProperty, "WarningContent");
            warningContent.Style = (Style)FindStaticResource("WarningContent");
            warningStack.Children.Add(warningContent);

            noSubjectsGrid.Children.Add(warningStack);
            rootGrid.Children.Add(noSubjectsGrid);

            var continueButton = new Button();
            continueButton.SetBinding(VisualElement.IsVisibleProperty, "ShowContinue");
            continueButton.Margin = new Thickness(0, 0, 0, 15);
            continueButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
            continueButton.VerticalOptions = LayoutOptions.EndAndExpand;
            continueButton.Style = (Style)FindStaticResource("Button");
            continueButton.Text = "Begin Study Plan";
            continueButton.Clicked += GoToStudyPlan;
            rootGrid.Children.Add(continueButton);

            var addButton = new Button();
            addButton.Style = (Style)FindStaticResource("ButtonAdd");
            addButton.Clicked += fabClick;
            AutomationProperties.SetName(addButton, "Add subject");
            rootGrid.Children.Add(addButton);

            var overlay = new StackLayout();
            overlay.IsVisible = false;

            var overlayGrid = new Grid();
            overlayGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)FindStaticResource("ColorLightGreyLight"),
                (Color)FindStaticResource("ColorLightGreyDark"));
            overlayGrid.Padding = new Thickness(30);
            overlayGrid.VerticalOptions = LayoutOptions.CenterAndExpand;
            overlayGrid.HorizontalOptions = LayoutOptions.CenterAndExpand;
            overlayGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            overlayGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var updatingIndicator = new ActivityIndicator();
            Grid.SetColumn(updatingIndicator, 0);
            updatingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsUpdating");
            overlayGrid.Children.Add(updatingIndicator);

            var updatingLabel = new Label();
            updatingLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            Grid.SetColumn(updatingLabel, 1);
            updatingLabel.FontFamily = (string)FindStaticResource("Gotham-Medium");
            updatingLabel.FontSize = 16;
            updatingLabel.Text = "Checking for updates";
            overlayGrid.Children.Add(updatingLabel);

            overlay.Children.Add(overlayGrid);
            rootGrid.Children.Add(overlay);

            pageGrid.Children.Add(rootGrid);

            root = rootGrid;
            SubjectsView = subjectsView;
            loadingOverlay = overlay;

            Content = pageGrid;
        }

        /// <summary>
        /// Builds one cell of the progress strip; callers pass x of 0.2, 0.5 and 0.8 for columns 0
        /// to 2.
        /// </summary>
        private AbsoluteLayout CreateStep(int column, string lineStyle, string circleStyle, double x, string numberStyle) {
            var step = new AbsoluteLayout();
            Grid.SetRow(step, 0);
            Grid.SetColumn(step, column);
            step.Style = (Style)FindStaticResource("StepLayout");

            var line = new BoxView();
            line.Style = (Style)FindStaticResource(lineStyle);
            step.Children.Add(line);

            var circle = new Frame();
            circle.Style = (Style)FindStaticResource(circleStyle);
            AbsoluteLayout.SetLayoutBounds(circle, new Rectangle(x, 0.5, 36, 36));
            var inner = new Frame();
            inner.Style = (Style)FindStaticResource("StepActiveInner");
            circle.Content = inner;
            step.Children.Add(circle);

            var number = new Label();
            // Unlike the static lookups, a dynamic resource follows later changes to the number
            // style.
            number.SetDynamicResource(VisualElement.StyleProperty, numberStyle);
            AbsoluteLayout.SetLayoutBounds(number, new Rectangle(x, 0.525, 36, 36));
            step.Children.Add(number);

            return step;
        }

        private object FindStaticResource(string key) {
            // Page resources take precedence; otherwise the key goes to the application
            // dictionary's indexer.
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
