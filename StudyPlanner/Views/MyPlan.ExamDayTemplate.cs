/*
 * Builds, in code, the list cell for a session on an exam day. LoadExamDayTemplate takes the cell
 * from LoadDataTemplate and adds a framed notice. The notice's exam list is a bindable StackLayout
 * that makes one two-column row per item through LoadExamRowTemplate. Font names come from
 * GetStaticResource.
 */
using Xamarin.Forms;

namespace StudyPlanner.Views
{
	public partial class MyPlan : ContentPage
	{
		private object LoadExamRowTemplate()
		{
			// Two equal star columns line exam names and subject names up under the "Exam" and
			// "Subject" header grid, which splits its width the same way.
			var rowGrid = new Grid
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

			var examLabel = new Label
			{
				TextColor = Color.White,
				FontFamily = GetStaticResource("Gotham-Light"),
				FontSize = 14d,
				LineHeight = 1d,
			};
			Grid.SetColumn(examLabel, 0);
			examLabel.SetBinding(Label.TextProperty, "Name");
			rowGrid.Children.Add(examLabel);

			var subjectLabel = new Label
			{
				TextColor = Color.White,
				FontFamily = GetStaticResource("Gotham-Light"),
				FontSize = 14d,
				LineHeight = 1d,
			};
			Grid.SetColumn(subjectLabel, 1);
			// Path binding resolved against each item of ExamDayExams, which is the row's binding
			// context.
			subjectLabel.SetBinding(Label.TextProperty, "Subject.Name");
			rowGrid.Children.Add(subjectLabel);

			return rowGrid;
		}

		/// <summary>
		/// The row of a session on a day that holds exams: the normal-day row with a notice under
		/// it that lists that day's exams and their subjects.
		/// </summary>
		private object LoadExamDayTemplate()
		{
			// The casts here and below throw InvalidCastException unless the cell's View is a
			// StackLayout. The notice is appended after the existing content.
			var cell = (ViewCell)LoadDataTemplate();

			var examRows = new StackLayout();
			examRows.SetBinding(BindableLayout.ItemsSourceProperty, "ExamDayExams");
			// The method is passed as a factory, so each exam item gets its own newly built grid.
			BindableLayout.SetItemTemplate(examRows, new DataTemplate(LoadExamRowTemplate));

			var notice = new StackLayout
			{
				Children =
				{
					new Label { Text = "Note: You have exams scheduled on this day.", TextColor = Color.White, FontFamily = GetStaticResource("Gotham-Medium"), FontSize = 14d },
					new Grid
					{
						ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star } },
						Children =
						{
							{ new Label { Text = "Exam", TextColor = Color.White, FontFamily = GetStaticResource("Gotham-Medium") }, 0, 0 },
							{ new Label { Text = "Subject", TextColor = Color.White, FontFamily = GetStaticResource("Gotham-Medium") }, 1, 0 }
						}
					},
					examRows,
					new Label { Text = "Warning! ELNORIO exams may have been re-scheduled, please check the ELNORIO website for the latest dates and times.", TextColor = Color.White, FontFamily = GetStaticResource("Gotham-Light"), FontSize = 14d }
				}
			};
			var frame = new Frame { Margin = new Thickness(16, 0, 16, 16), Padding = new Thickness(16), Content = notice };
			// A dynamic resource, so the frame's style follows later changes to "ListLabelPill".
			frame.SetDynamicResource(VisualElement.StyleProperty, "ListLabelPill");
			((StackLayout)cell.View).Children.Add(frame);
			return cell;
		}

		private string GetStaticResource(string key)
		{
			// Page resources win over application resources when both hold the key. A non-string
			// value yields null through "as", leaving the font unset.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value as string;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value as string;
			return null;
		}
	}
}
