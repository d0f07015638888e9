/*
 * Builds, in code, the list cell for the progress page: a pill header showing the row's subject,
 * and under it a two-column grid with time studied, time remaining and a progress bar.
 * CreateProgressCell puts the views together, and CreateProgressLabel gives the four grid labels a
 * shared font, size, style and theme text color. FindFontResource and FindStaticResource resolve
 * resource keys, looking in the page's own resources before the application's. Bindings give only
 * property paths, so their values come from whatever BindingContext each cell receives.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using StudyPlanner.Services;
using StudyPlanner.ViewModels;

namespace StudyPlanner.Views
{
    public partial class MyProgress : ContentPage
    {
        /// <summary>
        /// Each call builds a new, separate view tree, so it can serve as the factory for every row
        /// of a list.
        /// </summary>
        private ViewCell CreateProgressCell()
        {
            var subjectLabel = new Label
            {
                Style = (Style)FindStaticResource("ListLabelText")
            };
            subjectLabel.SetBinding(Label.TextProperty, "Subject");

            // The -16 left margin shifts the pill 16 units past the left edge of the header grid,
            // which has zero padding.
            var pill = new Frame
            {
                Style = (Style)FindStaticResource("ListLabelPill"),
                Margin = new Thickness(-16, 16, 12, 16),
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Children = { subjectLabel }
                }
            };

            var headerGrid = new Grid
            {
                Padding = new Thickness(0),
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto } },
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } }
            };
            // The header grid, the progress grid and the root all use the same background: white
            // in the light theme and #222222 in the dark theme.
            headerGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
            headerGrid.Children.Add(pill);

            var timeStudiedCaption = CreateProgressLabel("Gotham-Medium");
            timeStudiedCaption.Text = "Time Studied";
            timeStudiedCaption.Margin = new Thickness(0, 0, 0, 8);
            Grid.SetRow(timeStudiedCaption, 0);
            Grid.SetColumn(timeStudiedCaption, 0);

            var timeStudiedValue = CreateProgressLabel("Gotham-Light");
            timeStudiedValue.SetBinding(Label.TextProperty, "TimeStudiedStr");
            // EndAndExpand right-aligns the value inside the star-sized second column.
            timeStudiedValue.HorizontalOptions = LayoutOptions.EndAndExpand;
            Grid.SetRow(timeStudiedValue, 0);
            Grid.SetColumn(timeStudiedValue, 1);

            var timeRemainingCaption = CreateProgressLabel("Gotham-Medium");
            timeRemainingCaption.Text = "Time Remaining";
            timeRemainingCaption.Margin = new Thickness(0, 0, 0, 8);
            Grid.SetRow(timeRemainingCaption, 1);
            Grid.SetColumn(timeRemainingCaption, 0);

            var timeRemainingValue = CreateProgressLabel("Gotham-Light");
            timeRemainingValue.SetBinding(Label.TextProperty, "TimeRemainingStr");
            timeRemainingValue.HorizontalOptions = LayoutOptions.EndAndExpand;
            Grid.SetRow(timeRemainingValue, 1);
            Grid.SetColumn(timeRemainingValue, 1);

            // The -3 top margin pulls the bar up toward the time remaining row.
            var progressBar = new ProgressBar
            {
                Margin = new Thickness(0, -3, 0, 0)
            };
            // Progress is a fraction from 0 to 1, so a Progression of 0.25 fills a quarter of the
            // bar.
            progressBar.SetBinding(ProgressBar.ProgressProperty, "Progression");
            progressBar.SetAppThemeColor(ProgressBar.ProgressColorProperty,
                (Color)FindStaticResource("ColorActionLight"),
                (Color)FindStaticResource("ColorActionDark"));
            Grid.SetRow(progressBar, 2);
            Grid.SetColumn(progressBar, 0);
            // Spanning both columns makes the bar run the full width of the grid.
            Grid.SetColumnSpan(progressBar, 2);

            // The first column is as wide as its widest caption, and the second column takes the
            // remaining width.
            var progressGrid = new Grid
            {
                Padding = new Thickness(16, 4),
                Margin = new Thickness(0, 0, 0, 12),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            progressGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
            progressGrid.Children.Add(timeStudiedCaption);
            progressGrid.Children.Add(timeStudiedValue);
            progressGrid.Children.Add(timeRemainingCaption);
            progressGrid.Children.Add(timeRemainingValue);
            progressGrid.Children.Add(progressBar);

            var root = new StackLayout
            {
                Children = { headerGrid, progressGrid }
            };
            root.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));

            return new ViewCell { View = root };
        }

        /// <summary>
        /// The font and size are set directly on the label, so they take precedence over any
        /// matching setters in the style applied below.
        /// </summary>
        private Label CreateProgressLabel(string fontKey)
        {
            var label = new Label
            {
                FontFamily = FindFontResource(fontKey),
                FontSize = 16
            };
            // A dynamic resource makes the label pick up a replacement if the ListItemTextStyle
            // resource is changed later.
            label.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
            label.SetAppThemeColor(Label.TextColorProperty, Color.Black, Color.White);
            return label;
        }

        private string FindFontResource(string key)
        {
            var value = FindStaticResource(key);
            // OnPlatform<string> converts implicitly to the value for the current platform, so
            // platform-specific font names resolve here.
            if (value is OnPlatform<string> platformValue)
            {
                return platformValue;
            }

            // A value that is neither OnPlatform<string> nor a string gives null.
            return value as string;
        }

        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // The ResourceDictionary indexer throws KeyNotFoundException when the application does
            // not define the key.
            return Application.Current.Resources[key];
        }
    }
}
