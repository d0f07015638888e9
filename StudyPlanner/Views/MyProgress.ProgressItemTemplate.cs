/*
 * Builds, in code, one row of the progress list: a ViewCell holding a themed StackLayout with two
 * parts. The header grid shows the subject in a pill-shaped frame, and the detail grid shows
 * studied and remaining time rows above a progress bar. Styles, fonts and progress colours are
 * read by key from the application's resource dictionary when the cell is built. Text and progress
 * come from bindings to Subject, TimeStudiedStr, TimeRemainingStr and Progression on the cell's
 * binding context, and backgrounds switch between white and dark grey with the app theme.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views
{
    public partial class MyProgress : ContentPage
    {
        private sealed class ProgressItemTemplate
        {
            /// <summary>
            /// Gives null when there is no current application, no resource dictionary or no such
            /// key. Callers cast the result, so a missing entry leaves a null Style, font or colour
            /// instead of throwing.
            /// </summary>
            private static object Resource(string key)
            {
                object value = null;
                Application.Current?.Resources?.TryGetValue(key, out value);
                return value;
            }

            /// <summary>
            /// The style is attached as a dynamic resource, so it follows later changes to
            /// "ListItemTextStyle", while the font family is read once here. The font family and
            /// size set directly on the label take precedence over the style's setters.
            /// </summary>
            private static Label CreateValueLabel(int row, int column, string fontKey)
            {
                var label = new Label();
                Grid.SetRow(label, row);
                Grid.SetColumn(label, column);
                label.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                label.SetOnAppTheme(Label.TextColorProperty, Color.Black, Color.White);
                label.FontFamily = (string)Resource(fontKey);
                label.FontSize = 16d;
                return label;
            }

            /// <summary>
            /// Each call builds a new, separate control tree, so no controls or bindings are shared
            /// between rows.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                var container = new StackLayout();
                container.SetOnAppTheme(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));

                var headerGrid = new Grid { Padding = new Thickness(0d) };
                headerGrid.SetOnAppTheme(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // The negative left margin pulls the pill 16 units past the left edge of its grid
                // cell.
                var pill = new Frame
                {
                    Style = (Style)Resource("ListLabelPill"),
                    Margin = new Thickness(-16d, 16d, 12d, 16d)
                };

                var pillContent = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };

                var subjectLabel = new Label { Style = (Style)Resource("ListLabelText") };
                subjectLabel.SetBinding(Label.TextProperty, new Binding("Subject"));

                pillContent.Children.Add(subjectLabel);
                pill.Content = pillContent;
                headerGrid.Children.Add(pill);
                container.Children.Add(headerGrid);

                // The three auto rows hold studied time, remaining time and the progress bar. The
                // auto column fits the captions, and the star column takes the remaining width,
                // where EndAndExpand pushes each value to the right.
                var detailGrid = new Grid
                {
                    Padding = new Thickness(16d, 4d),
                    Margin = new Thickness(0d, 0d, 0d, 12d)
                };
                detailGrid.SetOnAppTheme(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var studiedCaption = CreateValueLabel(0, 0, "Gotham-Medium");
                studiedCaption.Text = "Time Studied";
                studiedCaption.Margin = new Thickness(0d, 0d, 0d, 8d);
                detailGrid.Children.Add(studiedCaption);

                var studiedValue = CreateValueLabel(0, 1, "Gotham-Light");
                studiedValue.SetBinding(Label.TextProperty, new Binding("TimeStudiedStr"));
                studiedValue.HorizontalOptions = LayoutOptions.EndAndExpand;
                detailGrid.Children.Add(studiedValue);

                var remainingCaption = CreateValueLabel(1, 0, "Gotham-Medium");
                remainingCaption.Text = "Time Remaining";
                remainingCaption.Margin = new Thickness(0d, 0d, 0d, 8d);
                detailGrid.Children.Add(remainingCaption);

                var remainingValue = CreateValueLabel(1, 1, "Gotham-Light");
                remainingValue.SetBinding(Label.TextProperty, new Binding("TimeRemainingStr"));
                remainingValue.HorizontalOptions = LayoutOptions.EndAndExpand;
                detailGrid.Children.Add(remainingValue);

                // The bar spans both columns for full width, and the -3 top margin tucks it closer
                // to the remaining-time row. ProgressBar clamps Progression to the range 0 to 1.
                var progressBar = new ProgressBar { Margin = new Thickness(0d, -3d, 0d, 0d) };
                Grid.SetRow(progressBar, 2);
                Grid.SetColumn(progressBar, 0);
                Grid.SetColumnSpan(progressBar, 2);
                progressBar.SetBinding(ProgressBar.ProgressProperty, new Binding("Progression"));
                // The generic object overload is needed because Resource returns object.
                progressBar.SetOnAppTheme<object>(ProgressBar.ProgressColorProperty, Resource("ColorActionLight"), Resource("ColorActionDark"));
                detailGrid.Children.Add(progressBar);

                container.Children.Add(detailGrid);
                cell.View = container;
                return cell;
            }
        }
    }
}
