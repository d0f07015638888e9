/*
 * Shows one past session built from the one passed in; Refresh reloads it from the data store by
 * its Id, which must not be null.
 */
using System;
using System.Threading.Tasks;
using StudyPlanner.Models.Entities;

namespace StudyPlanner.ViewModels
{
    public class HistoryItemViewModel : BaseViewModel
    {

        private ExamSession session;

        public ExamSession Session { get => session; set => SetProperty(ref session, value); }

        public HistoryItemViewModel(ExamSession examSession)
        {
            Session = new ExamSession(examSession);
        }

        public async Task Refresh()
        {
            Session = await DataStore.GetExamSession(Session.Id.Value);
        }


    }
}
