using Xamarin.Forms;
using StudyPlanner.Models;
using CollectionView = Xamarin.Forms.CollectionView;
using StudyPlanner.Services;
using Microsoft.AppCenter.Crashes;

namespace StudyPlanner.Views
{
    public partial class Step1Subjects : ContentPage
    {
        /// <summary>
        /// Loads the page's XAML first, because the named elements fetched next exist only after
        /// loading; each lookup assigns its element to the field of the same name.
        /// </summary>
        private void __InitComponentRuntime() {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(Step1Subjects));
            root = this.FindByName<Xamarin.Forms.Grid>("root");
            SubjectsView = this.FindByName<Xamarin.Forms.ListView>("SubjectsView");
            loadingOverlay = this.FindByName<Xamarin.Forms.StackLayout>("loadingOverlay");
        }

        private ViewCell CreateDateHeaderCell()
        {
            var grid = new Grid
            {
                Padding = new Thickness(0)
            };
            // A single auto-sized column and row make the grid take the size of the pill it holds.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var dateLabel = new Label
            {
                Style = FindStyle("ListLabelText")
            };
            // The path resolves against the cell's BindingContext, so the label shows the
            // TodaysDate value of whatever item the cell is bound to.
            dateLabel.SetBinding(Label.TextProperty, "TodaysDate");

            var content = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            content.Children.Add(dateLabel);

            var pill = new Frame
            {
                Style = FindStyle("ListLabelPill"),
                Margin = new Thickness(-16, 16, 12, 16),
                Content = content
            };
            grid.Children.Add(pill);

            return new ViewCell { View = grid };
        }

        private Style FindStyle(string key)
        {
            // Page resources take precedence over application resources; in either case the cast
            // fails if the entry is not a Style.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Style)value;
            return (Style)Application.Current.Resources[key];
        }
    }
}
