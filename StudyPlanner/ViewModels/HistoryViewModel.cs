/*
 * Loads past exam sessions and groups them under date headings for the history page, with
 * HasNoHistory marking an empty result.
 */
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using StudyPlanner.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace StudyPlanner.ViewModels
{
    class HistoryViewModel : BaseViewModel
    {
        private List<ExamSessionGrouping> sessions;
        bool hasNoHistory = true;
        public List<ExamSessionGrouping> Sessions { get => sessions; set => SetProperty(ref sessions, value); }
        public bool HasNoHistory { get => hasNoHistory; set => SetProperty(ref hasNoHistory, value); }
        public HistoryViewModel()
        {
            Title = "History";
        }

        public async Task Refresh()
        {
            // The load and all property updates run on the main thread, so the bound view is
            // changed from the UI thread.
            await Device.InvokeOnMainThreadAsync(async () =>
            {

                List<ExamSession> sessions = await DataStore.GetOldExamSessions();

                if (sessions.Count == 0)
                {
                    HasNoHistory = true;
                }
                else
                {
                    HasNoHistory = false;
                }
                List<ExamSessionGrouping> sessionList = new List<ExamSessionGrouping>();
                // GroupBy keeps the order in which each date string first appears, and items
                // within a group keep their loaded order, so headings follow the store's ordering.
                foreach (var sessionGroup in sessions.GroupBy(item => item.SessionDateStr))
                {
                    ExamSessionGrouping grouping = new ExamSessionGrouping() { Heading = sessionGroup.Key };
                    foreach (var session in sessionGroup)
                    {
                        grouping.Sessions.Add(session);
                    }
                    sessionList.Add(grouping);
                }
                // The whole list is assigned at once, so the view gets a single change notice per
                // refresh.
                Sessions = sessionList;
            });



        }
    }
}
