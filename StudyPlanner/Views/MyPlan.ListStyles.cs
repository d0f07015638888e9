/*
 * Builds two Label styles in the page's resource dictionary and a data template for heading rows
 * in a list. LoadListStyles must run before any heading cell is created, because the template's
 * label looks up "ListLabelText" in Resources each time a cell is built. Text colors are read from
 * the app theme once, when the styles are built, while the heading grid's background uses a
 * light/dark pair that follows the theme.
 */
using StudyPlanner.ViewModels;
using Xamarin.Forms;

namespace StudyPlanner.Views
{
    public partial class MyPlan : ContentPage
    {
        /// <summary>
        /// Adds the list styles to the page resources that InitializeComponent made.
        /// </summary>
        void LoadListStyles()
        {
            // Font size is 13 on iOS and 16 elsewhere. Device.OnPlatform takes iOS, Android and
            // WinPhone values in that order, so only iOS gets a 2-unit left padding.
            this.Resources["ListCellText"] = new Style(typeof(Label))
            {
                Setters =
                {
                  new Setter
                  {
                     Property = Label.FontSizeProperty,
                     Value = Device.RuntimePlatform == Device.iOS ? 13 : 16,
                  },
                  new Setter
                  {
                     Property= Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap
                  },
                  new Setter
                  {
                     Property= Label.PaddingProperty, Value = new Thickness(Device.OnPlatform(2, 0, 0), 0, 0, 0)
                  },
                  new Setter
                  {
                     Property = Label.TextColorProperty, Value = Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark ?
                          Color.White : Color.Black
                  },
                  new Setter
                  {
                     Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center
                  }
                }
            };

            this.Resources["ListLabelText"] = new Style(typeof(Label))
            {
                Setters =
                {
                  new Setter
                  {
                     // The cast needs "HeadingFontSize" in the application resources as a double.
                     // A missing key throws, and a boxed int fails the cast.
                     Property= Label.FontSizeProperty, Value = (double)Application.Current.Resources["HeadingFontSize"]
                  },
                  new Setter
                  {
                     Property = Label.TextColorProperty, Value = Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark ?
                          Color.White : Color.DarkBlue
                  },
                  new Setter
                  {
                     Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center
                  }
                }
            };
        }

        /// <summary>
        /// Each read returns a new DataTemplate, and its factory runs once per cell, building a
        /// fresh label, frame and grid each time.
        /// </summary>
        private DataTemplate HeadingTemplate => new DataTemplate(() =>
        {
            var headingLabel = new Label
            {
                Style = (Style)Resources["ListLabelText"]
            };
            // Binds to a Heading property on each row's binding context.
            headingLabel.SetBinding(Label.TextProperty, "Heading");

            var headingStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Children = { headingLabel }
            };

            // The negative left margin pulls the frame 16 units past its container's left edge.
            var headingFrame = new Frame
            {
                Margin = new Thickness(-16, 16, 12, 16),
                Content = headingStack
            };
            // The frame's whole Style comes from the row's HeadingStyle property, so rows can
            // differ in look.
            headingFrame.SetBinding(VisualElement.StyleProperty, "HeadingStyle");

            // Only row 0 is filled, so the second auto row takes no height.
            var headingGrid = new Grid
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            headingGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
            headingGrid.Children.Add(headingFrame, 0, 0);

            return new ViewCell { View = headingGrid };
        });

    }
}
