using Xamarin.Forms;

namespace StudyPlanner.Views
{
	public partial class MyPlan : ContentPage
	{
		/// <summary>
		/// Builds one plan-list row: two equal star columns, entry name left and its subject's name
		/// right, both bound against the row's binding context.
		/// </summary>
		private object LoadDataTemplate()
		{
			var __rootGrid = new Grid
			{
				Padding = new Thickness(0, 10, 0, 0),
				RowSpacing = 0d,
				RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, },
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Star },
				},
			};

			var __label1 = new Label
			{
				TextColor = Color.White,
				FontFamily = GetStaticResource("Gotham-Light"),
				FontSize = 14d,
				LineHeight = 1d,
			};
			Grid.SetColumn(__label1, 0);
			__label1.SetBinding(Label.TextProperty, "Name");
			__rootGrid.Children.Add(__label1);

			var __label2 = new Label
			{
				TextColor = Color.White,
				FontFamily = GetStaticResource("Gotham-Light"),
				FontSize = 14d,
				LineHeight = 1d,
			};
			Grid.SetColumn(__label2, 1);
			// A row whose Subject is null leaves this label empty rather than failing.
			__label2.SetBinding(Label.TextProperty, "Subject.Name");
			__rootGrid.Children.Add(__label2);

			return __rootGrid;
		}

		/// <summary>
		/// Page resources win over application resources; a missing key or a non-string value
		/// yields null.
		/// </summary>
		private string GetStaticResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value as string;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value as string;
			return null;
		}
	}
}
