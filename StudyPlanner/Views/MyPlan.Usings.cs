using StudyPlanner.ViewModels;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using Task = System.Threading.Tasks.Task;
using StudyPlanner.Views;

namespace StudyPlanner.Views
{
	public partial class MyPlan : ContentPage
	{
	}
}
