/*
 * Builds the availability page entirely in code: a title view, a three-step progress indicator
 * with the third step marked active, and a body holding the study-block list, an empty-state
 * warning and action buttons. Content, visibility and text come from bindings by property name
 * against the inherited binding context, so which bars and buttons show is decided there rather
 * than here. Styles and colours are fetched once through FindStaticResource, which checks page
 * resources before application resources. CreateBody also fills the root and ListViewMenu fields,
 * so they are only usable after InitializeComponent has run.
 */
using Xamarin.Forms;

namespace StudyPlanner.Views
{
    public partial class Step3Availability : ContentPage
    {
        /// <summary>
        /// The navigation bar and edit bar are added to titleView with no row or column, so both
        /// sit in the same cell and overlap; the edit bar, added second, draws on top at the right
        /// end. The page grid puts the step indicator in the Auto row and the body in the Star row,
        /// using the rows each Create method sets on its own result.
        /// </summary>
        private void InitializeComponent()
        {
            NavigationPage.SetHasBackButton(this, false);
            this.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.FromHex("#222222"));

            var titleView = new Grid();
            titleView.Children.Add(CreateNavigationBar());
            titleView.Children.Add(CreateEditBar());
            NavigationPage.SetTitleView(this, titleView);

            var page = new Grid();
            page.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
            page.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            page.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            page.Children.Add(CreateStepIndicator());
            page.Children.Add(CreateBody());

            Content = page;
        }

        /// <summary>
        /// Columns are heading (Star, takes leftover width), help (fixed 40), edit (Auto) and
        /// previous (fixed 40), so the heading is the only part that shrinks on narrow screens.
        /// </summary>
        private Grid CreateNavigationBar()
        {
            var navigationBar = new Grid();
            navigationBar.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            navigationBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            navigationBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            navigationBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            navigationBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            var heading = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = (Style)FindStaticResource("NavbarHeading")
            };
            // The path resolves against the inherited binding context, not the page's own Title
            // property, unless that context is the page itself.
            heading.SetBinding(Label.TextProperty, "Title");
            Grid.SetColumn(heading, 0);
            navigationBar.Children.Add(heading);

            var helpButton = new Button
            {
                Text = "\uF059",
                Style = (Style)FindStaticResource("NavBarButton")
            };
            Grid.SetColumn(helpButton, 1);
            Grid.SetRow(helpButton, 0);
            helpButton.Clicked += ShowHelp;
            AutomationProperties.SetName(helpButton, "Help");
            navigationBar.Children.Add(helpButton);

            var editButton = new Button
            {
                Text = "\uF044",
                Style = (Style)FindStaticResource("NavBarButton")
            };
            Grid.SetColumn(editButton, 2);
            Grid.SetRow(editButton, 0);
            // The edit button shows only while the bound EditEnabled value is true.
            editButton.SetBinding(IsVisibleProperty, "EditEnabled");
            editButton.Clicked += EditClicked;
            AutomationProperties.SetName(editButton, "Edit availability");
            navigationBar.Children.Add(editButton);

            var previousButton = new Button
            {
                Text = "\uF137",
                IsVisible = true,
                Style = (Style)FindStaticResource("NavBarButton")
            };
            Grid.SetColumn(previousButton, 3);
            Grid.SetRow(previousButton, 0);
            previousButton.Clicked += Previous;
            AutomationProperties.SetName(previousButton, "Previous Page");
            navigationBar.Children.Add(previousButton);

            return navigationBar;
        }

        private Grid CreateEditBar()
        {
            // On iOS the bar gets 4 units of bottom padding; every other platform gets none.
            var editBar = new Grid
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Padding = Device.RuntimePlatform == Device.iOS
                    ? new Thickness(0, 0, 0, 4)
                    : new Thickness(0)
            };
            // The whole cancel/save pair appears only while IsEditModeOn is true.
            editBar.SetBinding(IsVisibleProperty, "IsEditModeOn");
            editBar.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            editBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            editBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var cancelButton = new Button
            {
                Text = "\uF00D",
                FontSize = 25,
                Style = (Style)FindStaticResource("NavBarButton")
            };
            Grid.SetColumn(cancelButton, 0);
            Grid.SetRow(cancelButton, 0);
            cancelButton.Clicked += CancelClicked;
            editBar.Children.Add(cancelButton);

            var saveButton = new Button
            {
                Text = "\uF00C",
                FontSize = 22,
                Style = (Style)FindStaticResource("NavBarButton")
            };
            Grid.SetColumn(saveButton, 1);
            Grid.SetRow(saveButton, 0);
            saveButton.Clicked += SaveClicked;
            AutomationProperties.SetName(saveButton, "tick icon");
            editBar.Children.Add(saveButton);

            return editBar;
        }

        private StackLayout CreateStepIndicator()
        {
            // End alignment sizes the indicator to its content and pins it to the right, with a
            // fixed height of 50.
            var indicator = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 50
            };
            Grid.SetRow(indicator, 0);
            indicator.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.FromHex("#222222"));

            // The single row is 50 high, so the 1-unit bottom padding leaves a strip of the grid's
            // grey background exposed under the steps.
            var steps = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 1,
                Padding = new Thickness(0, 0, 0, 1)
            };
            steps.SetAppThemeColor(BackgroundColorProperty,
                (Color)FindStaticResource("ColorLightGreyLight"),
                (Color)FindStaticResource("ColorLightGreyDark"));
            steps.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            steps.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            steps.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            steps.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // The fourth column is Auto and gets no child, so it takes no width; the three step
            // columns share the width equally.
            steps.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // The x values 0.2, 0.5 and 0.8 move the circle left, centre and right within each
            // column; only step 3 gets the active circle style.
            steps.Children.Add(CreateStep(0, "Step1", "StepInActive", "Step3FirstStep", 0.2));
            steps.Children.Add(CreateStep(1, "Step2", "StepInActive", "Step3MiddleStep", 0.5));
            steps.Children.Add(CreateStep(2, "Step3", "StepActive", "Step3FinalStep", 0.8));

            indicator.Children.Add(steps);
            return indicator;
        }

        /// <summary>
        /// Builds one step as a line, a circle made of an outer frame with a fixed inner frame, and
        /// a number label layered on top in the same AbsoluteLayout. The circle style varies per
        /// step, but the inner frame always uses StepActiveInner.
        /// </summary>
        private AbsoluteLayout CreateStep(int column, string lineStyle, string circleStyle, string numberStyle, double x)
        {
            var step = new AbsoluteLayout { Style = (Style)FindStaticResource("StepLayout") };
            Grid.SetRow(step, 0);
            Grid.SetColumn(step, column);

            step.Children.Add(new BoxView { Style = (Style)FindStaticResource(lineStyle) });

            var circle = new Frame
            {
                Style = (Style)FindStaticResource(circleStyle),
                Content = new Frame { Style = (Style)FindStaticResource("StepActiveInner") }
            };
            // AbsoluteLayout reads these bounds according to the child's
            // AbsoluteLayout.LayoutFlags; with the default flags every value is in device units,
            // so proportional placement needs flags from the applied style.
            AbsoluteLayout.SetLayoutBounds(circle, new Rectangle(x, 0.5, 36, 36));
            step.Children.Add(circle);

            var number = new Label();
            // Unlike the other styles this one is a dynamic resource, so the label picks up a
            // replaced resource value at runtime.
            number.SetDynamicResource(StyleProperty, numberStyle);
            // The y of 0.525 against the circle's 0.5 shifts the number slightly lower than the
            // circle.
            AbsoluteLayout.SetLayoutBounds(number, new Rectangle(x, 0.525, 36, 36));
            step.Children.Add(number);

            return step;
        }

        private Grid CreateBody()
        {
            // The body grid has one row and every child goes into it, so the list, warning and
            // buttons overlap and rely on their alignment and visibility to avoid hiding one
            // another.
            root = new Grid();
            Grid.SetRow(root, 1);
            root.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            ListViewMenu = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            ListViewMenu.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "StudyBlocks");
            Grid.SetRow(ListViewMenu, 0);
            ListViewMenu.ItemSelected += OnItemSelected;
            ListViewMenu.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
            // The template receives the page through its own root member; one template instance
            // serves every row, because DataTemplate calls LoadDataTemplate each time it creates a
            // cell.
            var studyBlockTemplate = new StudyBlockTemplate { root = this };
            ListViewMenu.ItemTemplate = new DataTemplate(studyBlockTemplate.LoadDataTemplate);
            root.Children.Add(ListViewMenu);

            // Added after the list, the warning covers it whenever HasNoBlocks is true.
            root.Children.Add(CreateNoBlocksWarning());

            var continueButton = new Button
            {
                Margin = new Thickness(0, 0, 0, 15),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)FindStaticResource("Button"),
                Text = "Begin Study Plan"
            };
            continueButton.SetBinding(IsVisibleProperty, "ShowContinue");
            continueButton.Clicked += GoToStudyPlan;
            root.Children.Add(continueButton);

            // The timer button starts hidden and no binding here ever shows it.
            var timerButton = new Button
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)FindStaticResource("Button"),
                Text = "Time"
            };
            timerButton.Clicked += GoToTimer;
            root.Children.Add(timerButton);

            // Added last, the add button draws above every other body child; its position comes
            // entirely from the ButtonAdd style.
            var addButton = new Button { Style = (Style)FindStaticResource("ButtonAdd") };
            addButton.Clicked += AddAvailability;
            AutomationProperties.SetName(addButton, "add availability");
            root.Children.Add(addButton);

            return root;
        }

        private Grid CreateNoBlocksWarning()
        {
            var warning = new Grid();
            warning.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
            warning.SetBinding(IsVisibleProperty, "HasNoBlocks");
            warning.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var warningStack = new StackLayout { Style = (Style)FindStaticResource("WarningStack") };

            var icon = new Label { Text = "\uF085" };
            icon.SetAppThemeColor(Label.TextColorProperty,
                (Color)FindStaticResource("ColorLightGreyLight"),
                (Color)FindStaticResource("ColorLightGreyDark"));
            icon.Style = (Style)FindStaticResource("WarningIcon");
            warningStack.Children.Add(icon);

            var title = new Label();
            title.SetBinding(Label.TextProperty, "WarningTitle");
            title.Style = (Style)FindStaticResource("WarningTitle");
            warningStack.Children.Add(title);

            var content = new Label();
            content.SetBinding(Label.TextProperty, "WarningContent");
            content.Style = (Style)FindStaticResource("WarningContent");
            warningStack.Children.Add(content);

            warning.Children.Add(warningStack);
            return warning;
        }

        /// <summary>
        /// Resources are looked up once, at build time, so later changes to a dictionary do not
        /// reach views styled this way. A key missing from both dictionaries makes the application
        /// indexer throw, and a value of the wrong type makes the caller's cast throw.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
