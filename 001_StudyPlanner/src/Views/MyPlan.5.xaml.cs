using StudyPlanner.Features.Tasks.Models;
using StudyPlanner.Feature.Tasks.Models;
using StudyPlanner.Feature.Tasks.ViewModels;
using StudyPlanner.Features.Tasks.ViewModels;
using StudyPlanner.ViewModels;
using StudyPlanner.Views.Components.Popups;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using StudyPlanner.Common.Calendar;
using StudyPlanner.Features.Notifications;
using Task = System.Threading.Tasks.Task;
using StudyPlanner.Views;

namespace StudyPlanner.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MyPlan : ContentPage
	{
	}
}
