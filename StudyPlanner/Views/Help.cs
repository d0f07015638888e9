/*
 * Builds the Help page entirely in code: a scrolling padded stack of labels. Each step title uses
 * the app-wide FormLabel style and is followed by plain explanatory text, and a closing line
 * points to beginning the plan. Step1Subjects pushes a new instance of it onto its navigation
 * stack each time help is opened.
 */
using Xamarin.Forms;

namespace StudyPlanner.Views
{
    /// <summary>
    /// Says what each setup step is for.
    /// </summary>
    public class Help : ContentPage
    {
        /// <summary>
        /// FormLabel is read straight from Application.Current.Resources while the page is built,
        /// so the app resources must hold that key before any Help page is created, or construction
        /// throws.
        /// </summary>
        public Help()
        {
            Title = "Help";
            // The ScrollView lets the stack scroll when the text is taller than the screen, for
            // example with a large system text size.
            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = new Thickness(16),
                    Children =
                    {
                        new Label { Text = "Step 1: Subjects", Style = (Style)Application.Current.Resources["FormLabel"] },
                        new Label { Text = "Add each subject you are studying with the dates of its exams, by hand or imported from the MyExams app. Choose an ideal study period, or leave it Automatic." },
                        new Label { Text = "Step 2: Priority", Style = (Style)Application.Current.Resources["FormLabel"] },
                        new Label { Text = "Slide each subject to how much of your study time it needs: low, medium or high. Subjects left at 0 get no study sessions." },
                        new Label { Text = "Step 3: Availability", Style = (Style)Application.Current.Resources["FormLabel"] },
                        new Label { Text = "Say how long you can study on each day of a normal week. Add a dated block for weeks that differ, such as a holiday week." },
                        new Label { Text = "Then tap Begin Study Plan: your time is shared between your subjects by priority, every day until their exams." }
                    }
                }
            };
        }
    }
}
