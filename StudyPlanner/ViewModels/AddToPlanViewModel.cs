/*
 * Holds the choices for adding a study session to the plan: a subject, a date that defaults to
 * today, and a length. Choosing a subject preselects its preferred length. Refresh reloads the
 * subject list from the data store and picks the first subject only when none is chosen yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using Subject = StudyPlanner.Models.Entities.Subject;

namespace StudyPlanner.ViewModels
{
    public class AddToPlanViewModel : BaseViewModel
    {
        private List<Subject> subjects;
        private Subject selectedSubject;
        private DateTime selectedDate = DateTime.Today;
        private List<StudyDuration> studyDuration;
        private StudyDuration selectedStudyDuration;

        public List<Subject> Subjects
        {
            get => subjects;
            set => SetProperty(ref subjects, value);
        }

        public Subject SelectedSubject
        {
            get => selectedSubject;
            set
            {
                // The subject's preferred length is preselected before the subject itself
                // notifies. A length that is not in the list, or no subject, leaves no duration
                // selected.
                SelectedStudyDuration = StudyDuration.Where(x => x.Minutes == value?.PreferredSessionLength).FirstOrDefault();

                SetProperty(ref selectedSubject, value);
            }
        }

        public DateTime SelectedDate { get => selectedDate; set => SetProperty(ref selectedDate, value); }
        public List<StudyDuration> StudyDuration { get => studyDuration; set => SetProperty(ref studyDuration, value); }
        public StudyDuration SelectedStudyDuration { get => selectedStudyDuration; set => SetProperty(ref selectedStudyDuration, value); }

        public AddToPlanViewModel()
        {
            // Every multiple of the session length up to the maximum is offered here, with no
            // lower limit, and "None" stands for 0 minutes.
            StudyDuration = new List<StudyDuration>
            { new StudyDuration {Label ="None", Minutes = 0 } };

            int maxSessions = (Constants.MaxSelectableStudyHours *60) / Constants.SessionLengthMins;
            for (int i = 1; i <= maxSessions; i++)
            {
                
                TimeSpan ts = TimeSpan.FromMinutes(Constants.SessionLengthMins * i);
                string fmtMins = ts.ToString("hh'hr 'mm'm'");
                StudyDuration.Add(new StudyDuration { Label = fmtMins, Minutes = Constants.SessionLengthMins * i });
            }
        }

        public async Task Refresh()
        {
            // Each call replaces Subjects with the list the data store returns.
            Subjects = await DataStore.GetSubjectsAsync();

            // An existing choice is kept across refreshes. On first load the first subject is
            // selected, which also preselects its preferred length; an empty list leaves both
            // subject and length unselected.
            if(SelectedSubject == null)
            {
                SelectedSubject = Subjects.FirstOrDefault();
            }
        }
    }
}
