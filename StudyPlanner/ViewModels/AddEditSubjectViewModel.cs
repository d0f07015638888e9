/*
 * Prepares a subject for the add/edit screen by building the session-length choices, picking the
 * colour of the delete-exam control and, when no subject is given, creating a new one with a
 * single exam. SelectedStudyDuration maps the subject's PreferredSessionLength to a list entry and
 * back. It reads both Subject and StudyDuration, so both are set in the constructor before it is
 * used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using Subject = StudyPlanner.Models.Entities.Subject;

namespace StudyPlanner.ViewModels
{
    public class AddEditSubjectViewModel : BaseViewModel
    {

        private Subject subject;
        private Color deleteExamColour;
        private List<StudyDuration> studyDuration;

        public Subject Subject { get => subject; set => SetProperty(ref subject, value); }
        public Color DeleteExamColour { get => deleteExamColour; set => SetProperty(ref deleteExamColour, value); }
        public List<StudyDuration> StudyDuration { get => studyDuration; set => SetProperty(ref studyDuration, value); }

        public StudyDuration SelectedStudyDuration
        {
            get => StudyDuration.Where(x => x.Minutes == Subject.PreferredSessionLength).FirstOrDefault();
            set => Subject.PreferredSessionLength = value.Minutes;
        }
        public AddEditSubjectViewModel(Subject subject = null)
        {
            Subject = subject;
            // Here 0 minutes is labelled "Automatic". The other entries are the session-length
            // multiples at or above the minimum, labelled like "01hr 30m" for 90 minutes.
            StudyDuration = new List<StudyDuration>
            { new StudyDuration {Label = "Automatic", Minutes = 0} };


            int maxSessions = (Constants.MaxSelectableStudyHours * 60) / Constants.SessionLengthMins;
            for (int i = 1; i <= maxSessions; i++)
            {
                int mins = Constants.SessionLengthMins * i;
                if (mins >= Constants.MinSelectableStudyMins)
                {
                    TimeSpan ts = TimeSpan.FromMinutes(mins);
                    string fmtMins = ts.ToString("hh'hr 'mm'm'");
                    StudyDuration.Add(new StudyDuration { Label = fmtMins, Minutes = mins });
                }
            }
            // Grey is the default, and only an existing subject with two or more exams gets the
            // danger colour.
            DeleteExamColour = (Color)Xamarin.Forms.Application.Current.Resources["ColorLightGreyLight"];
            if (Subject != null)
            {
                if (Subject.Exams.Count > 1)
                {
                    DeleteExamColour = (Color)Xamarin.Forms.Application.Current.Resources["ColorDangerLight"];
                }
            }
            else
            {
                // A new subject starts with one exam dated three months after today, at midnight.
                Subject = new Subject
                {
                    Exams = new ObservableCollection<Exam>() { new Exam { ExamDateTime = DateTime.Today.AddMonths(3) } }
                };
            }
        }

    }
}
