/*
 * Builds a list cell template showing a themed "Today" pill, resolving its styles by key from page
 * resources and then application resources; the banner and refresh handlers both call the view
 * model's Refresh.
 */
using System;
using StudyPlanner.ViewModels;
using Xamarin.Forms;
using System.Threading.Tasks;
using StudyPlanner.Views.GobalBanner;

namespace StudyPlanner.Views
{
	public partial class Homepage : ContentPage
	{
		void BannerPage_BannerPressed(ContentPage page)
		{
			this.viewModel.Refresh();
		}

		private async Task RefreshAsync()
		{
			await this.viewModel.Refresh();
		}

		private DataTemplate CreateTodayTemplate()
		{
			// The factory runs once per created cell, so each cell gets its own grid, frame and
			// label.
			return new DataTemplate(() =>
			{
				var grid = new Grid { Padding = new Thickness(0) };
				grid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				// The 16 and 8 unit rows give fixed spacing around row 1, which holds the frame.
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(16) });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8) });

				var frame = new Frame
				{
					Style = FindStyle("ListLabelPillToday"),
					Margin = new Thickness(-16, 0, 0, 0)
				};
				Grid.SetRow(frame, 1);

				var stack = new StackLayout
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.StartAndExpand
				};

				var label = new Label
				{
					Style = FindStyle("ListLabelText"),
					Text = "Today"
				};

				stack.Children.Add(label);
				frame.Content = stack;
				grid.Children.Add(frame);

				return new ViewCell { View = grid };
			});
		}

		private Style FindStyle(string key)
		{
			// A page key overrides an app key of the same name; a missing key or a non-Style value
			// yields null.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value as Style;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return value as Style;
			return null;
		}
	}
}
