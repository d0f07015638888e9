/*
 * Builds, entirely in code, the list cell that shows one study session on the plan page, and looks
 * up styles, colours and font names from resource dictionaries. LoadDataTemplate returns a
 * ViewCell whose outer StackLayout holds a two-column grid: a side button in the first column, and
 * a three-row details grid in the second. Most controls bind to the cell's BindingContext item
 * (Subject, IsToday, NextExam, Progress, StudyLengthStr), but the button's visibility binds to the
 * page itself. The level heading, progress block and timer appear only while the item's IsToday is
 * true. Each call creates a new set of controls, so no control is shared between cells.
 */
using Xamarin.Forms;

namespace StudyPlanner.Views
{
    public partial class MyPlan : ContentPage
    {
        /// <summary>
        /// Tries the page's own Resources first and falls back to the application-wide dictionary,
        /// so a page-level entry overrides an app-level one with the same key. If neither has the
        /// key, the application indexer throws; a value of the wrong type makes the cast throw.
        /// </summary>
        private T FindStaticResource<T>(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// Returns the ViewCell typed as object; the view tree is built top-down and each child is
        /// placed by attached Grid row and column values before being added.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var container = new StackLayout();
            // The first colour applies in the light theme and the second in the dark theme, and
            // the colour switches when the system theme changes.
            container.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                Color.White, Color.FromHex("#222222"));

            // Details
            var detailGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        // GridLengthTypeConverter turns "auto" into GridLength.Auto, "*" into a
                        // star length that takes the remaining space, and a number such as "80"
                        // into an absolute length.
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto")
                    }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        // The button column is sized to its content, so when the button is hidden
                        // it takes no width and the details column fills the row.
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto"),
                    },
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")
                    }
                }
            };

            var detailDeleteButton = new Button
            {
                Style = FindStaticResource<Style>("ListSideButton"),
                Padding = new Thickness(0),
                Margin = new Thickness(5, 0, 0, 0),
                Text = "\uf056",
                FontFamily = FindStaticResource<string>("FontAwesomeSolid")
            };
            // The text colour comes from a light/dark pair of resource colours instead of the
            // button's Style, and it follows the theme.
            detailDeleteButton.SetAppThemeColor(Button.TextColorProperty,
                FindStaticResource<Color>("ColorDangerLight"),
                FindStaticResource<Color>("ColorDangerDark"));

            // The click goes to the page's itemDeleteClick handler; the binding below makes the
            // row's own data item the CommandParameter, so the handler can read it from the
            // sending button.
            detailDeleteButton.Clicked += itemDeleteClick;
            detailDeleteButton
                .SetBinding(Button.CommandParameterProperty
                    , new Binding(".")
                    );
            detailDeleteButton.SetValue(Grid.ColumnProperty, 0);
            // Because source is the page, the path resolves against the page's BindingContext, not
            // the row item; without source, IsEditModeOn would be looked up on the row item.
            detailDeleteButton.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("BindingContext.IsEditModeOn",
                BindingMode.OneWay,
                source: this
                )
            );
            detailGrid.Children.Add(detailDeleteButton);

            var detailGrid2 = new Grid
            {
                Padding = new Thickness(10, 4),
                Margin = new Thickness(0, 0, 0, 12),
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto")
                    },
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto")
                    },
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto")
                    },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")
                    },
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto")
                    }
                }
            };
            // Column 1 is the star column of the outer grid, so the details take all width the
            // button leaves free.
            detailGrid2.SetValue(Grid.ColumnProperty, 1);

            var DetailsLabel = new Label
            {
                FontSize = 16,
                LineHeight = 1,
            };
            DetailsLabel.SetValue(Grid.RowProperty, 0);
            DetailsLabel.SetValue(Grid.ColumnProperty, 0);
            DetailsLabel.SetBinding(Label.TextProperty, "Subject.Name");
            // The Style is a dynamic resource, so it updates if the resource changes; the
            // TextColor set on the next line is a local value and overrides any colour the style
            // sets.
            DetailsLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
            DetailsLabel.SetAppThemeColor(Label.TextColorProperty, Color.Black, Color.White);
            // The font family is also tracked as a dynamic resource, unlike the timer label, which
            // reads its font once through FindStaticResource.
            DetailsLabel.SetDynamicResource(Label.FontFamilyProperty, "Gotham-Medium");
            detailGrid2.Children.Add(DetailsLabel);

            // Subject level heading
            var levelLabel = new Label();
            // The label's Style comes from the bound Subject object, so each subject supplies its
            // own style instances for the heading text and its frame.
            levelLabel.SetBinding(VisualElement.StyleProperty, "Subject.HeadingTextStyle");
            levelLabel.SetBinding(Label.TextProperty, "Subject.Level");

            var headingFrame = new Frame
            {
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.End,
                    Children =
                    {
                        levelLabel
                    }
                }
            };
            headingFrame.SetBinding(VisualElement.StyleProperty, "Subject.HeadingStyle");

            var headingStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 8, 0),
                Children =
                {
                    headingFrame
                }
            };
            headingStack.SetValue(Grid.RowProperty, 0);
            headingStack.SetValue(Grid.ColumnProperty, 1);
            // The heading sits beside the subject name in row 0 and is shown only for today's
            // session.
            headingStack.SetBinding(VisualElement.IsVisibleProperty, "IsToday");
            detailGrid2.Children.Add(headingStack);

            // Study Progress
            var studyProgressGrid = new Grid
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 8, 0),
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto")
                    },
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto")
                    },
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto")
                    },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        // The "Next Exam" caption gets a fixed 80-unit column, and the bound date
                        // fills the rest.
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("80")
                    },
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")
                    }
                }
            };

            var examLabel = new Label
            {
                Text = "Next Exam: ",
                Style = FindStaticResource<Style>("ExamLabel")
            };
            examLabel.SetValue(Grid.RowProperty, 0);
            examLabel.SetValue(Grid.ColumnProperty, 0);

            studyProgressGrid.Children.Add(examLabel);

            var examDate = new Label
            {
                Style = FindStaticResource<Style>("ExamDate")
            };
            examDate.SetValue(Grid.RowProperty, 0);
            examDate.SetValue(Grid.ColumnProperty, 1);
            examDate.SetBinding(Label.TextProperty, "NextExam");

            studyProgressGrid.Children.Add(examDate);

            var weekProgressBar = new ProgressBar();
            weekProgressBar.SetValue(Grid.RowProperty, 1);
            weekProgressBar.SetValue(Grid.ColumnProperty, 0);
            // The bar spans both columns of row 1; ProgressBar treats Progress as a fraction from
            // 0 to 1, so a bound value of 0.25 fills a quarter of the bar.
            weekProgressBar.SetValue(Grid.ColumnSpanProperty, 2);
            weekProgressBar.SetBinding(ProgressBar.ProgressProperty, "Progress");
            // The bar's Style is bound to the item, so its colours can differ from row to row.
            weekProgressBar.SetBinding(VisualElement.StyleProperty, "ProgressBg");

            studyProgressGrid.Children.Add(weekProgressBar);

            // The negative bottom margin of -8 pulls the row below 8 units closer to the progress
            // block.
            var studyProgressStack = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, -8),
                Children =
                {
                    studyProgressGrid
                }
            };
            studyProgressStack.SetValue(Grid.RowProperty, 1);
            studyProgressStack.SetValue(Grid.ColumnProperty, 0);
            studyProgressStack.SetValue(Grid.ColumnSpanProperty, 2);
            // Like the heading, the whole progress block is shown only when IsToday is true.
            studyProgressStack.SetBinding(VisualElement.IsVisibleProperty, "IsToday");
            detailGrid2.Children.Add(studyProgressStack);

            // Study Hours Data
            var studyHoursLabel = new Label
            {
                Style = FindStaticResource<Style>("ExamDate"),
                LineHeight = 1
            };
            // The study-length text has no IsToday binding, so it is shown on every row, including
            // past and future sessions.
            studyHoursLabel.SetValue(Grid.RowProperty, 2);
            studyHoursLabel.SetValue(Grid.ColumnProperty, 0);
            studyHoursLabel.SetBinding(Label.TextProperty, "StudyLengthStr");
            detailGrid2.Children.Add(studyHoursLabel);

            // Study Timer
            var studyHours = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        // Fixed widths of 73 and 20 give the timer caption and its icon a combined
                        // 93 units in detailGrid2's auto-sized second column.
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("73")
                    },
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("20")
                    }
                }
            };
            studyHours.SetValue(Grid.RowProperty, 2);
            studyHours.SetValue(Grid.ColumnProperty, 1);
            // The timer area shares row 2 with the study length, sitting in the right-hand column,
            // and is shown only for today's session.
            studyHours.SetBinding(VisualElement.IsVisibleProperty, "IsToday");

            var timerLabel = new Label
            {
                Text = "Start Timer",
                Margin = new Thickness(0, 0, 0, 0),
                FontSize = 12,
                FontFamily = FindStaticResource<string>("Gotham-Bold")
            };
            timerLabel.SetValue(Grid.ColumnProperty, 0);
            timerLabel.SetAppThemeColor(Label.TextColorProperty, Color.Black, Color.White);
            studyHours.Children.Add(timerLabel);

            var timerIcon = new Label
            {
                FontFamily = FindStaticResource<string>("FontAwesomeSolid"),
                Text = "\uF2F2"
            };
            timerIcon.SetValue(Grid.ColumnProperty, 1);
            timerIcon.SetAppThemeColor(Label.TextColorProperty,
                FindStaticResource<Color>("ColorActionLight"),
                FindStaticResource<Color>("ColorActionDark"));
            studyHours.Children.Add(timerIcon);

            detailGrid2.Children.Add(studyHours);

            // Final Grid Building
            detailGrid.Children.Add(detailGrid2);
            container.Children.Add(detailGrid);

            // The outer StackLayout becomes the cell's View, and the controls inside take their
            // bindings from the ViewCell's BindingContext.
            return new ViewCell
            {
                View = container
            };
        }
    }
}
