/*
 * Builds, in code, the visual tree for one row of a subject list: a cell whose two-row grid shows
 * a styled pill with the item's Name on top and a detail grid below. The detail grid holds a
 * delete button and two label/value pairs bound to the item. Styles, fonts and colours come from
 * FindStaticResource, which looks in root's resources before the application's. The delete
 * button's visibility binds through root rather than the item, and its clicks go to
 * root.itemDeleteClick.
 */
using Xamarin.Forms;

namespace StudyPlanner.Views
{
    public partial class Step1Subjects : ContentPage
    {
        private sealed partial class SubjectItemTemplate
        {
            /// <summary>
            /// Creates new controls on every call, so no two rows share a view; the cell is
            /// returned as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                var rowGrid = new Grid
                {
                    Padding = new Thickness(8, 4, 16, 6),
                    Margin = new Thickness(0)
                };
                // The row background follows the app theme: white in light mode and a dark grey in
                // dark mode.
                rowGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // The -24 left margin outweighs the row grid's 8 left padding, so the pill starts
                // 16 units left of the row grid's edge.
                var pillFrame = new Frame
                {
                    Style = (Style)FindStaticResource("ListLabelPill"),
                    Margin = new Thickness(-24, 4, 12, 8)
                };
                Grid.SetRow(pillFrame, 0);

                var pillStack = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };

                var nameLabel = new Label
                {
                    Style = (Style)FindStaticResource("ListLabelText")
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                pillStack.Children.Add(nameLabel);
                pillFrame.Content = pillStack;
                rowGrid.Children.Add(pillFrame);

                var detailStack = new StackLayout();
                Grid.SetRow(detailStack, 1);

                var detailGrid = new Grid
                {
                    Padding = new Thickness(4, 0),
                    Margin = new Thickness(0, 0, 0, 0)
                };
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Column 0 fits the delete button, and columns 1 and 2 split the remaining width
                // equally between labels and values.
                detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var deleteButton = new Button
                {
                    Style = (Style)FindStaticResource("ListSideButton"),
                    Text = "\uf056",
                    FontFamily = (string)FindStaticResource("FontAwesomeSolid")
                };
                // Uses the object overload because FindStaticResource returns untyped values for
                // the light and dark colours.
                deleteButton.SetOnAppTheme<object>(Button.TextColorProperty, FindStaticResource("ColorDangerLight"), FindStaticResource("ColorDangerDark"));
                deleteButton.Clicked += root.itemDeleteClick;
                // Binding to "." passes the whole item as CommandParameter, so the shared click
                // handler can tell which row was pressed.
                deleteButton.SetBinding(Button.CommandParameterProperty, ".");
                Grid.SetColumn(deleteButton, 0);
                // Spanning both rows keeps the button beside both detail lines.
                Grid.SetRowSpan(deleteButton, 2);
                // With root as the source, the path reads root's BindingContext instead of the
                // item, so one IsEditModeOn flag shows or hides the button in every row at once.
                deleteButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsEditModeOn", BindingMode.TwoWay, source: root));
                detailGrid.Children.Add(deleteButton);

                var studyPeriodLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = "Ideal Study Period:"
                };
                Grid.SetRow(studyPeriodLabel, 0);
                Grid.SetColumn(studyPeriodLabel, 1);
                // Unlike the FindStaticResource lookups, a dynamic resource keeps following later
                // changes to the "ExamLabel" entry.
                studyPeriodLabel.SetDynamicResource(VisualElement.StyleProperty, "ExamLabel");
                detailGrid.Children.Add(studyPeriodLabel);

                var studyPeriodValue = new Label
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                Grid.SetRow(studyPeriodValue, 0);
                Grid.SetColumn(studyPeriodValue, 2);
                studyPeriodValue.SetBinding(Label.TextProperty, "PreferredSessionLengthStr");
                studyPeriodValue.SetDynamicResource(VisualElement.StyleProperty, "ExamDate");
                detailGrid.Children.Add(studyPeriodValue);

                var nextExamLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = "Next Exam Date: "
                };
                Grid.SetRow(nextExamLabel, 1);
                Grid.SetColumn(nextExamLabel, 1);
                nextExamLabel.SetDynamicResource(VisualElement.StyleProperty, "ExamLabel");
                detailGrid.Children.Add(nextExamLabel);

                var nextExamValue = new Label
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                Grid.SetRow(nextExamValue, 1);
                Grid.SetColumn(nextExamValue, 2);
                nextExamValue.SetBinding(Label.TextProperty, "GetNextExamDateStr");
                nextExamValue.SetDynamicResource(VisualElement.StyleProperty, "ExamDate");
                detailGrid.Children.Add(nextExamValue);

                detailStack.Children.Add(detailGrid);
                rowGrid.Children.Add(detailStack);

                cell.View = rowGrid;
                return cell;
            }

            private object FindStaticResource(string key)
            {
                // Looks locally first, so a key defined on root overrides an application-wide
                // entry of the same name; a null local dictionary is skipped.
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
                // The indexer throws if the key is in neither dictionary, so each style and colour
                // key used above must exist somewhere.
                return Application.Current.Resources[key];
            }
        }
    }
}
