/*
 * Builds the grouped session list for the plan page and sets the two empty-state flags, and
 * separately checks a remote version for changes. Refresh loads the sessions from the data store
 * and every subject's exams, then groups the sessions by calendar date. Each session gets the
 * exams that fall on its date. The whole collection is then replaced in one step. CheckMetaFile
 * compares a remote version with the one saved in preferences, saves the new one, and shows a
 * warning popup when the two differ.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using StudyPlanner.Models;
using StudyPlanner.Utils;
using StudyPlanner.Views.Modals;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace StudyPlanner.ViewModels
{
    /// <summary>
    /// The plan from today on, one group a date; sessions on a day that holds an exam carry that
    /// day's exams.
    /// </summary>
    public class MyPlanViewModel : BaseViewModel
    {
        private ObservableCollection<ExamSessionGrouping> sessions = new ObservableCollection<ExamSessionGrouping>();
        private bool isEditModeOn;
        private bool buildingPlan;
        private bool nothingToday;
        private bool nothingAtAll;

        public ObservableCollection<ExamSessionGrouping> Sessions { get => sessions; set => SetProperty(ref sessions, value); }
        public bool IsEditModeOn { get => isEditModeOn; set => SetProperty(ref isEditModeOn, value); }
        public bool BuildingPlan { get => buildingPlan; set => SetProperty(ref buildingPlan, value); }
        public bool NothingToday { get => nothingToday; set => SetProperty(ref nothingToday, value); }
        public bool NothingAtAll { get => nothingAtAll; set => SetProperty(ref nothingAtAll, value); }
        public string NoScheduleTitle => "No study plan";
        public string NoScheduleContent => "Set your subjects, priorities and availability, then begin your study plan.";

        public MyPlanViewModel()
        {
            Title = "My Plan";
        }

        public async Task Refresh()
        {
            var plan = await DataStore.GetExamSessions(true);
            // Flattens all subjects' exams into one list, setting each exam's Subject
            // back-reference on the exam objects themselves as it goes.
            var exams = (await DataStore.GetSubjectsAsync())
                .SelectMany(subject => subject.Exams.Select(exam => { exam.Subject = subject; return exam; }))
                .ToList();

            var groups = new ObservableCollection<ExamSessionGrouping>();
            // Groups by the parsed date with the time dropped; groups keep the order in which
            // their first session arrives. DateTime.Parse uses the current culture, so a
            // SessionDate it cannot read throws FormatException and Refresh fails.
            foreach (var day in plan.GroupBy(session => DateTime.Parse(session.SessionDate).Date))
            {
                // The heading comes from the day's first session. Today's group gets the
                // ListLabelPillToday style instead of ListLabelPill, and a key missing from the
                // app resources throws.
                var group = new ExamSessionGrouping
                {
                    Heading = day.First().SessionDateStr,
                    HeadingStyle = (Style)Application.Current.Resources[day.Key == DateTime.Today ? "ListLabelPillToday" : "ListLabelPill"]
                };
                foreach (var session in day)
                {
                    // Exams are matched by date only, so every session on the day gets the same
                    // list. For example, an exam at 09:00 on 14 May marks every session dated 14
                    // May as an exam day.
                    session.ExamDayExams = exams.Where(exam => exam.ExamDateTime.Date == day.Key).ToList();
                    session.IsExamDay = session.ExamDayExams.Count > 0;
                    group.Add(session);
                }
                groups.Add(group);
            }
            // The collection is swapped whole rather than filled in place, so the binding sees one
            // replacement.
            Sessions = groups;
            NothingAtAll = plan.Count == 0;
            // NothingToday is forced false when there is no plan at all, so at most one of the two
            // empty states is ever set.
            NothingToday = !NothingAtAll && !plan.Any(session => session.IsToday);
        }

        /// <summary>
        /// Shows the re-scheduled exams warning when the exam board's meta file has a version other
        /// than the one last seen; the first version seen is only remembered.
        /// </summary>
        public async void CheckMetaFile()
        {
            int[] version = await new ELNORIOMetaFile().getRemoteVersion();
            // A null version returns before the preference is touched, so a failed check leaves
            // the stored version as it was.
            if (version == null)
            {
                return;
            }
            // Parts are joined with dots (for example {2, 1} gives "2.1"), and this string is what
            // gets stored and compared.
            string current = string.Join(".", version);
            string lastSeen = Preferences.Get(Constants.META_FILE_VERSION, null);
            // The new version is stored before the popup is pushed, so a given change warns once
            // even if the popup is dismissed.
            Preferences.Set(Constants.META_FILE_VERSION, current);
            if (lastSeen != null && lastSeen != current)
            {
                await PopupNavigation.Instance.PushAsync(new MyPlanELNORIOWarning());
            }
        }
    }
}
