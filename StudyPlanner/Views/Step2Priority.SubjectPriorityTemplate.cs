/*
 * Builds, in code, the list row for one subject: a cell whose two-row grid shows the name and a
 * level badge on top and a priority slider beneath. Every binding resolves against the item the
 * list assigns to the cell, so each row reads Name, Level, Priority and its badge styles from its
 * own subject. The slider's events go to the owning page through root, which must be set before
 * LoadDataTemplate runs. Resource looks a key up in the page's resources and then the
 * application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace StudyPlanner.Views {
    public partial class Step2Priority : ContentPage {
        private sealed partial class SubjectPriorityTemplate {
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                // Each cell gets its own name scope rather than sharing the page's.
                NameScope.SetNameScope(cell, new NameScope());
                cell.Height = 100;

                var grid = new Grid {
                    Padding = new Thickness(16, 4),
                    Margin = new Thickness(0, 0, 0, 0)
                };
                grid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
                // Row 0 holds the name and the badge, and row 1 holds the slider; column 0 takes
                // the remaining width and column 1 is sized to the badge.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var nameLabel = new Label();
                Grid.SetRow(nameLabel, 0);
                Grid.SetColumn(nameLabel, 0);
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameLabel.SetAppThemeColor(Label.TextColorProperty, Color.Black, Color.White);
                nameLabel.Margin = new Thickness(0);
                nameLabel.Style = Resource<Style>("ListLabelText");
                grid.Children.Add(nameLabel);

                var headingFrame = new Frame();
                Grid.SetRow(headingFrame, 0);
                Grid.SetColumn(headingFrame, 1);
                headingFrame.HorizontalOptions = LayoutOptions.EndAndExpand;
                headingFrame.Margin = new Thickness(0, 0, 0, 0);
                // The badge's look comes from the item, so it can differ from subject to subject.
                headingFrame.SetBinding(VisualElement.StyleProperty, "HeadingStyle");

                var levelLabel = new Label();
                levelLabel.SetBinding(VisualElement.StyleProperty, "HeadingTextStyle");
                levelLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                levelLabel.SetBinding(Label.TextProperty, "Level");
                headingFrame.Content = levelLabel;
                grid.Children.Add(headingFrame);

                var prioritySlider = new Slider();
                // Slider.Value binds two-way by default, so dragging writes the new value back
                // into the item's Priority before SaveSlider stores it.
                prioritySlider.SetBinding(Slider.ValueProperty, "Priority");
                // A null root throws here; LoadSubjectTemplate sets it.
                prioritySlider.DragCompleted += root.SaveSlider;
                prioritySlider.ValueChanged += root.SliderChanged;
                Grid.SetRow(prioritySlider, 1);
                Grid.SetColumn(prioritySlider, 0);
                Grid.SetColumnSpan(prioritySlider, 2);
                // With the default minimum of 0, priorities run from 0 to 100, and SliderChanged
                // rounds them, so 42.6 becomes 43.
                prioritySlider.Maximum = 100;
                // The negative top margin pulls the slider 3 units up toward the name row.
                prioritySlider.Margin = new Thickness(0, -3, 0, 0);
                prioritySlider.SetAppThemeColor(Slider.MinimumTrackColorProperty, Resource<Color>("ColorActionLight"), Resource<Color>("ColorActionDark"));
                prioritySlider.SetAppThemeColor(Slider.ThumbColorProperty, Resource<Color>("ColorActionLight"), Resource<Color>("ColorActionDark"));
                prioritySlider.SetAppThemeColor(Slider.MaximumTrackColorProperty, Resource<Color>("ColorLightGreyLight"), Resource<Color>("ColorLightGreyDark"));
                grid.Children.Add(prioritySlider);

                cell.View = grid;
                return cell;
            }

            /// <summary>
            /// Returns the page's value only when it has the requested type; otherwise it tries the
            /// application resources, and then falls back to default(T), which is null for a Style
            /// and the default struct for a Color.
            /// </summary>
            T Resource<T>(string key)
            {
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value) && value is T pageValue)
                    return pageValue;
                var appResources = Application.Current?.Resources;
                if (appResources != null && appResources.TryGetValue(key, out value) && value is T appValue)
                    return appValue;
                return default(T);
            }
        }
    }
}
