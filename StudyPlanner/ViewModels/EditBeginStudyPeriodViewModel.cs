/*
 * Edits the studied time and planned length of a new ExamSession built from the one passed in.
 * Studied time is split into hours, minutes and seconds; each part is filled from
 * StudiedTimeLength the first time it is read and then cached. Setting any part rebuilds
 * StudiedTimeLength from that part plus the other two. SelectedStudyDuration maps StudyLength to a
 * list entry and back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using StudyPlanner.Services;
using Xamarin.Forms;

namespace StudyPlanner.ViewModels
{
    public class EditBeginStudyPeriodViewModel : BaseViewModel
    {

        private ExamSession session;
        private bool showTimeStudied;
        private List<StudyDuration> studyDuration;

        private int? sessionHours = null;
        private int? sessionMins = null;
        private int? sessionSecs = null;

        public ExamSession Session { get => session; set => SetProperty(ref session, value); }
        public bool ShowTimeStudied { get => showTimeStudied; set => SetProperty(ref showTimeStudied, value); }
        public List<StudyDuration> StudyDuration { get => studyDuration; set => SetProperty(ref studyDuration, value); }

        public int? SessionHours
        {
            get
            {
                if(sessionHours == null)
                {
                    TimeSpan startTime = TimeSpan.FromSeconds(Session.StudiedTimeLength);
                    // TotalHours is used so that time beyond a day stays in this part; 90061
                    // seconds reads as 25 hours, 1 minute and 1 second.
                    sessionHours = (int)startTime.TotalHours;
                }
                return sessionHours;
            }
            set
            {
                // Reading SessionMins and SessionSecs here fills their caches if they are still
                // empty. For example, with 3725 seconds (1:02:05), setting hours to 2 stores 7325.
                TimeSpan newSessionTime = new TimeSpan(value.Value, SessionMins.Value, SessionSecs.Value);
                Session.StudiedTimeLength = (int)newSessionTime.TotalSeconds;
                SetProperty(ref sessionHours, value);
            }
        }

        public int? SessionMins
        {
            get
            {
                if (sessionMins == null)
                {
                    TimeSpan startTime = TimeSpan.FromSeconds(Session.StudiedTimeLength);
                    sessionMins = startTime.Minutes;
                }
                return sessionMins;
            }
            set
            {
                // TimeSpan accepts minutes above 59 and carries them into hours, so 1 hour and 75
                // minutes stores 8100 seconds.
                TimeSpan newSessionTime = new TimeSpan(SessionHours.Value, value.Value, SessionSecs.Value);
                Session.StudiedTimeLength = (int)newSessionTime.TotalSeconds;
                SetProperty(ref sessionMins, value);
            }
        }

        public int? SessionSecs
        {
            get 
            {
                if (sessionSecs == null)
                {
                    TimeSpan startTime = TimeSpan.FromSeconds(Session.StudiedTimeLength);
                    sessionSecs = startTime.Seconds;
                }
                return sessionSecs;
            }
            set
            {
                // Seconds above 59 carry into minutes in the same way.
                TimeSpan newSessionTime = new TimeSpan(SessionHours.Value, SessionMins.Value, value.Value);
                Session.StudiedTimeLength = (int)newSessionTime.TotalSeconds;
                SetProperty(ref sessionSecs, value);
            }
        }


        public StudyDuration SelectedStudyDuration
        {
            // Returns null when StudyLength matches none of the listed multiples.
            get => StudyDuration.Where(x => x.Minutes == Session.StudyLength).FirstOrDefault();
            set => Session.StudyLength = value.Minutes;
        }
        
        public EditBeginStudyPeriodViewModel(ExamSession examSession, bool showTimeStudied)
        {
            Session = new ExamSession(examSession);
            ShowTimeStudied = showTimeStudied;
            // All multiples up to the maximum are listed with no lower limit, and "None" means 0
            // minutes.
            StudyDuration = new List<StudyDuration>
            { new StudyDuration {Label = "None", Minutes = 0} };

            int maxSessions = (Constants.MaxSelectableStudyHours * 60) / Constants.SessionLengthMins;
            for (int i = 1; i <= maxSessions; i++)
            {

                TimeSpan ts = TimeSpan.FromMinutes(Constants.SessionLengthMins * i);
                string fmtMins = ts.ToString("hh'hr 'mm'm'");
                StudyDuration.Add(new StudyDuration { Label = fmtMins, Minutes = Constants.SessionLengthMins * i });
            }
        }

        
    }
}
