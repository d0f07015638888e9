/*
 * Builds in code the list-item template for this page's availability entries. Each item is a
 * ViewCell that wraps a grid holding a tag pill, a side delete button, "Date From"/"Date To" rows
 * and a "Study per week" row. Styles, fonts, colours and the converter are looked up by key
 * through FindResource, and CreateItemLabel gives every caption and value label the same setup.
 * The side column and date rows take their visibility from the item's IsDefault through the
 * "inverter" resource. The delete button follows the page's IsEditModeOn.
 */
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step3Availability : ContentPage {

        /// <summary>
        /// Page resources are checked first, so a page key overrides an application key of the same
        /// name; null comes back when neither has it, and the direct casts at call sites then get
        /// null, so the Color keys must exist.
        /// </summary>
        private object FindResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private DataTemplate CreateAvailabilityItemTemplate() {
            // The factory runs for each cell created, so every item gets its own grid, button and
            // Clicked subscription, and FindResource is called again each time.
            return new DataTemplate(() => {
                var grid = new Grid {
                    Padding = new Thickness(8, 4),
                    Margin = new Thickness(0, 0, 0, 0)
                };
                grid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
                // Row 0 holds the tag, rows 1 to 3 hold the three caption/value pairs, and row 4
                // is a fixed 16-unit spacer after them.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(16) });
                // Column 0 sizes to the side button; the two star columns split the rest equally,
                // caption on the left and value on the right.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // Tag pill
                var tagLabel = new Label {
                    Style = (Style)FindResource("ListLabelText")
                };
                tagLabel.SetBinding(Label.TextProperty, "Tag");
                var tagStack = new StackLayout {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                tagStack.Children.Add(tagLabel);
                var tagFrame = new Frame {
                    Style = (Style)FindResource("ListLabelPill"),
                    Margin = new Thickness(-24, 8, 12, 0),
                    Content = tagStack
                };
                Grid.SetRow(tagFrame, 0);
                Grid.SetColumnSpan(tagFrame, 2);
                Grid.SetColumn(tagFrame, 0);
                grid.Children.Add(tagFrame);

                // Delete button
                var sideStack = new StackLayout();
                Grid.SetColumn(sideStack, 0);
                Grid.SetRow(sideStack, 1);
                // Spanning rows 1 to 3 keeps the button column beside all three label rows, out of
                // the tag row.
                Grid.SetRowSpan(sideStack, 3);
                sideStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDefault", converter: (IValueConverter)FindResource("inverter")));
                sideStack.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));

                var btn = new Button {
                    StyleId = "btn",
                    Style = (Style)FindResource("ListSideButton"),
                    Text = "\uF056",
                    FontFamily = (string)FindResource("FontAwesomeSolid")
                };
                btn.SetAppThemeColor(Button.TextColorProperty, (Color)FindResource("ColorDangerLight"), (Color)FindResource("ColorDangerDark"));
                btn.Clicked += itemDeleteClick;
                // Binding "." puts the item itself in CommandParameter, so the item a click came
                // from is reachable through the sender.
                btn.SetBinding(Button.CommandParameterProperty, ".");
                // With source set to the page, the path resolves against the page's BindingContext
                // rather than the item, so one edit-mode flag shows or hides every delete button.
                btn.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsEditModeOn", BindingMode.OneWay, source: this));
                sideStack.Children.Add(btn);
                grid.Children.Add(sideStack);

                // Date from
                var dateFromCaption = CreateItemLabel("Gotham-Medium", 1, 1);
                dateFromCaption.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDefault", converter: (IValueConverter)FindResource("inverter")));
                dateFromCaption.Text = "Date From:";
                grid.Children.Add(dateFromCaption);

                var dateFromValue = CreateItemLabel("Gotham-Light", 1, 2);
                dateFromValue.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDefault", converter: (IValueConverter)FindResource("inverter")));
                dateFromValue.SetBinding(Label.TextProperty, "StartDateStr");
                dateFromValue.HorizontalOptions = LayoutOptions.EndAndExpand;
                grid.Children.Add(dateFromValue);

                // Date to
                var dateToCaption = CreateItemLabel("Gotham-Medium", 2, 1);
                dateToCaption.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDefault", converter: (IValueConverter)FindResource("inverter")));
                dateToCaption.Text = "Date To:";
                grid.Children.Add(dateToCaption);

                var dateToValue = CreateItemLabel("Gotham-Light", 2, 2);
                dateToValue.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDefault", converter: (IValueConverter)FindResource("inverter")));
                dateToValue.SetBinding(Label.TextProperty, "EndDateStr");
                dateToValue.HorizontalOptions = LayoutOptions.EndAndExpand;
                grid.Children.Add(dateToValue);

                // Study per week
                var studyCaption = CreateItemLabel("Gotham-Medium", 3, 1);
                studyCaption.Text = "Study per week:";
                grid.Children.Add(studyCaption);

                var studyValue = CreateItemLabel("Gotham-Light", 3, 2);
                studyValue.SetBinding(Label.TextProperty, "StudyPerWeekStr");
                studyValue.HorizontalOptions = LayoutOptions.EndAndExpand;
                grid.Children.Add(studyValue);

                // A ViewCell wraps the grid because the template's factory has to return a cell
                // rather than a bare view.
                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// fontKey names a resource that holds the family, not the family itself. The dynamic style
        /// follows later changes to "ListItemTextStyle", while FontFamily and FontSize are set as
        /// local values and win over that style's setters.
        /// </summary>
        private Label CreateItemLabel(string fontKey, int row, int column) {
            var label = new Label();
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            label.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
            label.SetAppThemeColor(Label.TextColorProperty, Color.Black, Color.White);
            label.FontFamily = (string)FindResource(fontKey);
            label.FontSize = 14;
            return label;
        }
    }
}
