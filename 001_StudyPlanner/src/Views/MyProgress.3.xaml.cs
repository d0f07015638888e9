using StudyPlanner.Data;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProgress : ContentPage
    {
        MyProgressViewModel viewModel;

        public MyProgress(StudyPlannerDB db)
        {
            InitializeComponent();
            // The view model must exist before it is set as the binding context, so the XAML
            // bindings resolve against it.
            viewModel = new MyProgressViewModel(db);
            BindingContext = viewModel;
            Init();

            // Each picker change goes to both charts, so the bar and line charts always filter by
            // the same period and class. The handlers attach to the chart objects the view model
            // holds at this point.
            PickerPeriod.SelectedValueChanged += BarChart1.Handled_PickerPeriod_SelectedValueChanged;
            PickerClass.SelectedValueChanged += BarChart1.Handled_PickerClass_SelectedValueChanged;
            PickerPeriod.SelectedValueChanged += LineChart1.Handled_PickerPeriod_SelectedValueChanged;
            PickerClass.SelectedValueChanged += LineChart1.Handled_PickerClass_SelectedValueChanged;
        }

        private void Init()
        {
            // The calendar permission prompt is started without being awaited, so the page
            // finishes constructing while the prompt is shown.
            Permissions.RequestAsync<Permissions.CalendarWrite>();
        }

        BarChart BarChart1 => viewModel.BarChart;
        LineChart LineChart1 => viewModel.LineChart;
    }
}
