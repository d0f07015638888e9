using Xamarin.Forms;

namespace StudyPlanner.Services
{
    /// <summary>
    /// Base of the helpers that read exams; the exam repository is the app's data store.
    /// </summary>
    public abstract class UsesExamRepository
    {
        protected SQLiteDataStore ExamRepository => DependencyService.Get<SQLiteDataStore>();
    }
}
