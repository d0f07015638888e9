using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using StudyPlanner.Models;
using Xamarin.Forms;

namespace StudyPlanner.ViewModels
{
    /// <summary>
    /// The home page: today's sessions, the three setup step buttons and whether setup is done.
    /// </summary>
    public class HomepageViewModel : BaseViewModel
    {
        private List<ExamSessionGrouping> sessions = new List<ExamSessionGrouping>();
        private bool buildingPlan;
        private bool subjectsCompleted;
        private bool hasMissedSessions;

        public List<ExamSessionGrouping> Sessions { get => sessions; set => SetProperty(ref sessions, value); }
        public bool BuildingPlan { get => buildingPlan; set => SetProperty(ref buildingPlan, value); }

        /// <summary>
        /// True when subjects, a priority above 0 and the default study block are all set.
        /// </summary>
        public bool SubjectsCompleted { get => subjectsCompleted; set => SetProperty(ref subjectsCompleted, value); }

        /// <summary>
        /// True when a session before today was not studied to its full length.
        /// </summary>
        public bool HasMissedSessions { get => hasMissedSessions; set => SetProperty(ref hasMissedSessions, value); }

        public ICommand SubjectsCommand { get; }
        public ICommand PriorityCommand { get; }
        public ICommand AvailabilityCommand { get; }

        public HomepageViewModel()
        {
            Title = "Home";
            SubjectsCommand = new Command(() => MessagingCenter.Send(this, Events.HOME_PAGE_SUBJECTS_CLICK));
            PriorityCommand = new Command(() => MessagingCenter.Send(this, Events.HOME_PAGE_PRIORITY_CLICK));
            AvailabilityCommand = new Command(() => MessagingCenter.Send(this, Events.HOME_PAGE_AVAILABILITY_CLICK));
        }

        public async Task Refresh()
        {
            var today = new ExamSessionGrouping { Heading = "Today" };
            foreach (var session in (await DataStore.GetExamSessions(true)).Where(x => x.IsToday))
            {
                today.Add(session);
            }
            Sessions = today.Count == 0 ? new List<ExamSessionGrouping>() : new List<ExamSessionGrouping> { today };

            var subjects = await DataStore.GetSubjectsAsync();
            SubjectsCompleted = subjects.Any(x => x.Priority > 0) && await DataStore.GetDefaultStudyBlock() != null;
            HasMissedSessions = (await DataStore.GetOldExamSessions()).Any(x => x.Progress < 1);
        }
    }
}
