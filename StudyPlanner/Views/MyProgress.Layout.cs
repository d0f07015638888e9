/*
 * Builds the progress page in code. The title bar holds an export button, the content grid holds a
 * three-column tab row above three list views, and all three lists share grid row 1. Each list
 * binds its items to Weekly, Monthly or Total on the binding context and uses the same
 * CreateProgressCell template. Each tab's tap is wired to showWeekly, showMonthly or showTotal.
 * Resources are looked up on the page first, then app-wide.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views {

    public partial class MyProgress : ContentPage {
        /// <summary>
        /// Each indicator is created before its tab and passed into CreateTab, so the page keeps a
        /// reference it can restyle after layout.
        /// </summary>
        private BoxView WeeklyTab, MonthlyTab, TotalTab;
        private ListView WeeklyView, MonthlyView, TotalView;


        /// <summary>
        /// Bindings are by property name only, so the page's binding context must expose lists
        /// named Weekly, Monthly and Total. A missing name leaves that list empty rather than
        /// failing.
        /// </summary>
        private void InitializeComponent() {
            var titleGrid = new Grid();
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            var heading = new Label {
                Text = "My Progress",
                Margin = new Thickness(0),
                Style = (Style)FindPageResource("NavbarHeading")
            };
            Grid.SetColumn(heading, 0);
            titleGrid.Children.Add(heading);

            var exportButton = new Button {
                Text = "\uF56E"
            };
            Grid.SetColumn(exportButton, 1);
            Grid.SetRow(exportButton, 0);
            exportButton.Clicked += Export;
            AutomationProperties.SetName(exportButton, "Export study plan");
            exportButton.Style = (Style)FindPageResource("NavBarButton");
            titleGrid.Children.Add(exportButton);

            NavigationPage.SetTitleView(this, titleGrid);

            var contentGrid = new Grid();
            contentGrid.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty, "White", "#222222");
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var tabGrid = new Grid {
                ColumnSpacing = 0
            };
            Grid.SetRow(tabGrid, 0);
            tabGrid.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty, "White", "#222222");
            tabGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(44) });
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            WeeklyTab = new BoxView();
            MonthlyTab = new BoxView();
            TotalTab = new BoxView();

            tabGrid.Children.Add(CreateTab(0, "Weekly", WeeklyTab, showWeekly));
            tabGrid.Children.Add(CreateTab(1, "Monthly", MonthlyTab, showMonthly));
            tabGrid.Children.Add(CreateTab(2, "Total", TotalTab, showTotal));
            contentGrid.Children.Add(tabGrid);

            WeeklyView = new ListView();
            Grid.SetRow(WeeklyView, 1);
            WeeklyView.IsVisible = true;
            WeeklyView.SetBinding(ListView.ItemsSourceProperty, "Weekly");
            WeeklyView.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty, "White", "#222222");
            WeeklyView.ItemTemplate = new DataTemplate(CreateProgressCell);
            contentGrid.Children.Add(WeeklyView);

            MonthlyView = new ListView();
            Grid.SetRow(MonthlyView, 1);
            MonthlyView.SetBinding(ListView.ItemsSourceProperty, "Monthly");
            MonthlyView.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty, "White", "#222222");
            MonthlyView.ItemTemplate = new DataTemplate(CreateProgressCell);
            contentGrid.Children.Add(MonthlyView);

            TotalView = new ListView();
            Grid.SetRow(TotalView, 1);
            TotalView.SetBinding(ListView.ItemsSourceProperty, "Total");
            TotalView.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty, "White", "#222222");
            TotalView.ItemTemplate = new DataTemplate(CreateProgressCell);
            contentGrid.Children.Add(TotalView);

            Content = contentGrid;
        }

        /// <summary>
        /// Builds one tab in the given column: a themed StackLayout that runs the handler on a
        /// single tap. It holds a centred white label and, below it, the indicator passed in.
        /// </summary>
        private StackLayout CreateTab(int column, string text, BoxView indicator, System.EventHandler tapped) {
            var tab = new StackLayout();
            Grid.SetColumn(tab, column);
            // Light and dark colours come from resources and are resolved once, when the tab is
            // built.
            tab.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty,
                FindPageResource("NavigationPrimaryLight"),
                FindPageResource("NavigationPrimaryDark"));

            var tap = new TapGestureRecognizer {
                NumberOfTapsRequired = 1
            };
            tap.Tapped += tapped;
            tab.GestureRecognizers.Add(tap);

            // The font resource is cast to string, so it must be a string value or the cast throws
            // InvalidCastException.
            var label = new Label {
                Text = text,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontFamily = (string)FindPageResource("Gotham-Medium"),
                TextColor = Color.White,
                FontSize = 14
            };
            tab.Children.Add(label);
            tab.Children.Add(indicator);
            return tab;
        }

        private object FindPageResource(string key) {
            // The page's own Resources take precedence over the application's.
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            // The application dictionary's indexer throws KeyNotFoundException for a key found in
            // neither dictionary.
            return Application.Current.Resources[key];
        }
    }
}
