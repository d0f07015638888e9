/*
 * Contract with a Test call, a readiness check and an import call that returns nothing.
 */
namespace StudyPlanner.Services
{
    public interface ISubjectImporter
    {
        string Test();
        bool IsMyExamsInstalledAndReady();
        void ImportFromMyExams();
    }
}
