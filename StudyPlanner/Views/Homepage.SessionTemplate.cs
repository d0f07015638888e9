/*
 * Builds the row template for the home page's subject list. Each time the template is realised,
 * the lambda creates a new ViewCell whose grid shows a subject's name, a level badge, the next
 * exam date, a progress bar and a study-length row with a timer prompt. Every value comes from
 * bindings resolved against the cell's item. That item must therefore expose Subject.Name,
 * Subject.Level, Subject.HeadingStyle, Subject.HeadingTextStyle, NextExam, Progress, ProgressBg
 * and StudyLengthStr. Light and dark colours are set on individual elements, so the row follows
 * the app theme.
 */
using Xamarin.Forms;

namespace StudyPlanner.Views
{
  public partial class Homepage
  {
    private void LoadDataTemplate()
    {
      // The lambda runs once for each cell created, so every row gets its own views; a view
      // created outside it would be shared by all rows.
      DataTemplate =
      new DataTemplate(() =>
      {
        // The title column takes the remaining width and the badge column a fixed 96 units; on a
        // 360-wide row with 16 + 16 padding, the title gets 360 − 32 − 96 = 232.
        Grid grid = new Grid
        {
          RowDefinitions =
          {
            new RowDefinition { Height = GridLength.Auto },
            new RowDefinition { Height = GridLength.Auto },
            new RowDefinition { Height = GridLength.Auto },
          },
          ColumnDefinitions =
          {
            new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) },
            new ColumnDefinition { Width = new GridLength(96, GridUnitType.Absolute) }
          },
          Padding = new Thickness(16, 12, 16, 8),
          Margin = new Thickness(0)
        };
        grid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));

        var titleLabel = new Label
        {
          FontSize = 16,
          FontFamily = Application.Current.Resources["Gotham-Medium"] as string
        };
        titleLabel.SetBinding(Label.TextProperty, "Subject.Name");
        // Local values such as FontSize take precedence over this style's setters, and the style
        // is looked up again if the ListItemTextStyle resource changes.
        titleLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
        titleLabel.SetAppThemeColor(Label.TextColorProperty, Color.Black, Color.White);
        titleLabel.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));

        grid.Children.Add(
          titleLabel,
          0,
          0);

        var levelLabel = new Label();
        // The style comes from the item itself, so each subject chooses its own badge look; the
        // bound property must return a Style.
        levelLabel.SetBinding(VisualElement.StyleProperty, "Subject.HeadingTextStyle");
        levelLabel.SetBinding(Label.TextProperty, "Subject.Level");

        var levelFrame = new Frame();
        levelFrame.SetBinding(VisualElement.StyleProperty, "Subject.HeadingStyle");
        levelFrame.Content = new StackLayout
        {
          VerticalOptions = LayoutOptions.FillAndExpand,
          HorizontalOptions = LayoutOptions.End,
          Children =
          {
            levelLabel
          }
        };

        // The negative top margin lifts the badge 4 units into the grid's 12-unit top padding.
        var levelLayout = new StackLayout
        {
          HorizontalOptions = LayoutOptions.End,
          Margin = new Thickness(0, -4, 0, 0)
        };
        levelLayout.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
        levelLayout.Children.Add(levelFrame);

        grid.Children.Add(
          levelLayout,
          1,
          0);

        // Nested grid with an 80-unit caption column and a flexible value column; its rows hold
        // the exam line, the progress bar and the timer row.
        var pendingTasks =
         new Grid
         {
           RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
           ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(80, GridUnitType.Absolute)},
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
           Padding = new Thickness(0),
           Margin = new Thickness(0, 0, 0, 0)
         };

        var examLabel = new Label
        {
          Text = "Next Exam: "
        };
        examLabel.SetDynamicResource(VisualElement.StyleProperty, "ExamLabel");
        pendingTasks.Children.Add(
          examLabel,
          0,
          0);

        var examDateLabel = new Label();
        examDateLabel.SetBinding(Label.TextProperty, "NextExam");
        examDateLabel.SetDynamicResource(VisualElement.StyleProperty, "ExamDate");
        pendingTasks.Children.Add(examDateLabel, 1, 0);

        var progressBar = new ProgressBar
        {
          Margin = new Thickness(0, -3, 0, 0)
        };
        progressBar.SetBinding(ProgressBar.ProgressProperty, "Progress");
        progressBar.SetBinding(VisualElement.StyleProperty, "ProgressBg");
        // Add(view, left, right, top, bottom) uses exclusive right and bottom bounds, so this
        // places the bar in row 1 across both columns.
        pendingTasks.Children.Add(progressBar, 0, 2, 1, 2);

        // Columns: flexible width for the study length, 73 units for the "Start Timer" text, 20
        // units for the icon.
        var timerRow = new Grid
        {
          ColumnDefinitions = {
                  new ColumnDefinition {
                      Width = new GridLength(1, GridUnitType.Star)
                  },
                  new ColumnDefinition {
                      Width = new GridLength(73, GridUnitType.Absolute)
                  },
                  new ColumnDefinition {
                      Width = new GridLength(20, GridUnitType.Absolute)
                  }
              }
        };

        var studyLengthLabel = new Label
        {
          LineHeight = 1
        };
        studyLengthLabel.SetBinding(Label.TextProperty, "StudyLengthStr");
        studyLengthLabel.SetDynamicResource(VisualElement.StyleProperty, "ExamDate");
        timerRow.Children.Add(studyLengthLabel, 0, 0);

        var startTimerLabel = new Label
        {
          Text = "Start Timer",
          Margin = new Thickness(0),
          FontSize = 12,
          FontFamily = Application.Current.Resources["Gotham-Bold"] as string
        };
        startTimerLabel.SetAppThemeColor(Label.TextColorProperty, Color.Black, Color.White);
        timerRow.Children.Add(startTimerLabel, 1, 0);

        var timerIcon = new Label
        {
          FontFamily = Application.Current.Resources["FontAwesomeSolid"] as string,
          Text = "\uf2f2"
        };
        // Unlike SetAppThemeColor, this passes the resources as plain objects, so both must hold
        // Color values for TextColorProperty.
        timerIcon.SetOnAppTheme(
          Label.TextColorProperty,
          Application.Current.Resources["ColorActionLight"],
          Application.Current.Resources["ColorActionDark"]);
        timerRow.Children.Add(timerIcon, 2, 0);

        pendingTasks.Children.Add(timerRow, 0, 2, 2, 3);

        var pendingLayout = new StackLayout();
        pendingLayout.Children.Add(pendingTasks);

        // Spans both outer columns in row 1, so the exam block sits under both the title and the
        // badge.
        grid.Children.Add(
          pendingLayout,
          0,
          2,
          1,
          2);

        // The grid is wrapped in a ViewCell, the cell type that holds an arbitrary layout in its
        // View.
        return new ViewCell { View = grid };
      });
    }
  }
}
