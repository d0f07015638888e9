/*
 * Runs a stopwatch for a study session and a separate stopwatch for pauses; each is a background
 * loop that polls every 500 ms and ends when its stop flag is set. StartTimer toggles between
 * them: starting study schedules a completion notification and ends any pause loop, while pausing
 * ends the study loop, starts the pause loop and cancels the notification. The study loop writes
 * StudiedTimeLength as it runs and saves the session when it ends. Button looks are swapped
 * through app-wide resource entries.
 */
using System;
using System.Threading.Tasks;
using StudyPlanner.Models.Entities;
using StudyPlanner.Utils;
using Xamarin.Forms;
using Plugin.LocalNotification;
using StudyPlanner.Services;

namespace StudyPlanner.ViewModels
{
    public class BeginStudyPeriodViewModel : BaseViewModel
    {
        private ExamSession session;
        string studyTime = "00:00:00";
        string pauseTime = "00:00:00";
        private bool stopStudyTimer = false;
        private bool studyTimerRunning = false;
        private bool stopPauseTimer = false;
        private bool pauseTimerRunning = false;
        /// <summary>
        /// Holds the running study loop so StopTimer can await its save; it starts out completed,
        /// so awaiting it before any run returns at once.
        /// </summary>
        private Task studyTimer = Task.CompletedTask;

        public ExamSession Session { get => session; set => SetProperty(ref session, value); }
        public string StudyTime { get => studyTime; set => SetProperty(ref studyTime, value); }
        public string PauseTime { get => pauseTime; set => SetProperty(ref pauseTime, value); }

        public BeginStudyPeriodViewModel(ExamSession newSession)
        {
            Title = "Begin Study Period";

            Session = newSession;
            SetBtnStyle(Session);
            Xamarin.Forms.Application.Current.Resources["PauseStatus"] = Application.Current.Resources["ColorLightGreyLight"];
            StudyTime = TimeSpan.FromSeconds(Session.StudiedTimeLength).ToString(@"hh\:mm\:ss");
        }

        /// <summary>
        /// A session with Progress of 1 or more gets the disabled play and stop styles.
        /// </summary>
        private void SetBtnStyle(ExamSession session)
        {
            if (session.Progress >= 1)
            {
                Application.Current.Resources["PlayBtn"] = Application.Current.Resources["ButtonPlayDisabled"];
                Application.Current.Resources["StopBtn"] = Application.Current.Resources["ButtonStopDisabled"];
            }
            else
            {
                Application.Current.Resources["PlayBtn"] = Application.Current.Resources["ButtonPlay"];
                Application.Current.Resources["StopBtn"] = Application.Current.Resources["ButtonStop"];
            }
        }

        public async Task Refresh()
        {
            // Reloads the session by its Id, so the session must already be saved; the displayed
            // time then follows the stored StudiedTimeLength.
            Session = await DataStore.GetExamSession(Session.Id.Value);
            SetBtnStyle(Session);

            StudyTime = TimeSpan.FromSeconds(Session.StudiedTimeLength).ToString(@"hh\:mm\:ss");
        }

        public void StartTimer()
        {
            if (!studyTimerRunning)
            {
                stopStudyTimer = false;
                // Setting this flag ends a running pause loop at its next poll.
                stopPauseTimer = true;
                
                // Backdating the current time by the seconds already studied gives the finish
                // moment. With 600 seconds studied on a 30-minute session, the notification is set
                // 20 minutes ahead; if that moment has already passed, none is scheduled.
                DateTime completionTime = DateTime.Now.AddSeconds(-Session.StudiedTimeLength) + TimeSpan.FromMinutes(Session.StudyLength);
                if (DateTime.Now < completionTime)
                {
                    ScheduleNotification(completionTime);
                }

                studyTimer = Task.Run(StudyTimer);
            }
            else
            {
                // Pausing ends the study loop at its next poll, and the loop then saves the
                // session.
                stopStudyTimer = true;
                stopPauseTimer = false;
                Task.Run(PauseTimer);
                CancelNotification();
            }
        }

        public async Task StopTimer()
        {
            stopStudyTimer = true;
            stopPauseTimer = true;
            // Awaiting the study loop ensures its DataStore.Update has finished before the stop
            // event is sent.
            await studyTimer;
            CancelNotification();
            DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.STUDYPLAN_RECORDING_STOPPED);
        }

        private async Task StudyTimer()
        {
            // If the loop is already running or the session's Progress is 1 or more, this call
            // returns without doing anything.
            if (studyTimerRunning || Session.Progress >= 1)
            {
                return;
            }

                ISystemSound systemSound = DependencyService.Get<ISystemSound>();

            await Device.InvokeOnMainThreadAsync(() =>
            {
                Application.Current.Resources["PlayBtn"] = Application.Current.Resources["ButtonPause"];
            });

            // The start time is backdated by the studied seconds, so elapsed time continues from
            // earlier runs instead of restarting at zero.
            DateTime startTime = DateTime.Now.AddSeconds(-Session.StudiedTimeLength);
            DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.STUDYPLAN_RECORDING_STARTED);
            while (true)
            {
                // The running flag is set inside the loop, so it is true from the first pass until
                // after the save.
                studyTimerRunning = true;
                await Task.Delay(500);
                if (stopStudyTimer)
                {
                    stopStudyTimer = false;
                    break;
                }
                TimeSpan currentRunTimeSpan = DateTime.Now - startTime;
                int currentRunTimeSecs = (int)currentRunTimeSpan.TotalSeconds;
                int maxStudySecs = Session.StudyLength * 60;
                // Once elapsed time reaches the planned length, it is capped at exactly
                // StudyLength × 60 seconds, a sound plays and the loop ends; for example, 1805
                // seconds on a 30-minute session stores 1800.
                if (currentRunTimeSecs >= maxStudySecs)
                {

                    Session.StudiedTimeLength = maxStudySecs;
                    TimeSpan ts = TimeSpan.FromSeconds(maxStudySecs);
                    StudyTime = ts.ToString(@"hh\:mm\:ss");
                    systemSound.PlaySystemSound();
                    break;
                }
                Session.StudiedTimeLength = currentRunTimeSecs;
                StudyTime = TimeSpan.FromSeconds(currentRunTimeSecs).ToString(@"hh\:mm\:ss");

            }
            // The loop reaches this save whether it was stopped, paused or completed.
            await DataStore.Update(Session);

            studyTimerRunning = false;
            await Device.InvokeOnMainThreadAsync(() =>
            {
                SetBtnStyle(Session);
            });

        }

        private async Task PauseTimer()
        {
            if (pauseTimerRunning)
            {
                return;
            }
            await Device.InvokeOnMainThreadAsync(() =>
            {
                Application.Current.Resources["PlayBtn"] = Application.Current.Resources["ButtonPlay"];
                Application.Current.Resources["PauseStatus"] = Application.Current.Resources["ColorDangerLight"];
            });

            // Pause time counts only from this call, so each pause starts again at zero instead of
            // adding to earlier pauses.
            DateTime startTime = DateTime.Now;
            DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.STUDYPLAN_RECORDING_PAUSED);
            while (true)
            {
                pauseTimerRunning = true;
                await Task.Delay(500);
                if (stopPauseTimer)
                {
                    stopPauseTimer = false;
                    break;
                }
                TimeSpan currentRunTimeSpan = DateTime.Now - startTime;
                TimeSpan ts = TimeSpan.FromSeconds((int)currentRunTimeSpan.TotalSeconds);
                PauseTime = ts.ToString(@"hh\:mm\:ss");
            }
            await Device.InvokeOnMainThreadAsync(() =>
            {
                Application.Current.Resources["PauseStatus"] = Application.Current.Resources["ColorLightGreyLight"];
            });
            // The display is reset after the loop ends, so it shows zero between pauses.
            PauseTime = "00:00:00";
            pauseTimerRunning = false;
        }

        private void ScheduleNotification(DateTime date)
        {
            // The session Id is used as the notification id, so CancelNotification removes this
            // same notification.
            var customRequest = new NotificationRequest()
            {
                NotificationId = Session.Id.Value,
                Title = "Completed!",
                Description = $"{Session.Subject.Name} Session Completed!",
                ReturningData = Session.Id.ToString(),
                Schedule = new NotificationRequestSchedule()
                {
                    NotifyTime = date
                }
            };

            // Errors from the notification centre are caught and dropped, so StartTimer still goes
            // on to start the study loop.
            try
            {
                NotificationCenter.Current.Show(customRequest);
            }
            catch (Exception ex)
            {
            }
        }

        private void CancelNotification()
        {
            try
            {
                NotificationCenter.Current.Cancel(Session.Id.Value);
            }
            catch (Exception ex)
            {

            }
        }
    }
}
