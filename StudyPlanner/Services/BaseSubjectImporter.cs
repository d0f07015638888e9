using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using StudyPlanner.Models.Entities;
using Xamarin.Forms;

namespace StudyPlanner.Services
{
    /// <summary>
    /// Imports the subjects of the companion exams app; each platform says where its data is.
    /// </summary>
    public abstract class BaseSubjectImporter : ISubjectImporter
    {
        public abstract string Test();

        public abstract bool IsMyExamsInstalledAndReady();

        /// <summary>
        /// The companion app's data: a JSON list of subjects with their exams.
        /// </summary>
        protected abstract string ReadMyExamsData();

        public async void ImportFromMyExams()
        {
            await Import();
        }

        /// <summary>
        /// Stores each imported subject with its exams, then sends IMPORT_COMPLETED with true, or
        /// with false when there was nothing to import.
        /// </summary>
        public async Task Import()
        {
            var imported = JsonConvert.DeserializeObject<List<Models.Import.Subject>>(ReadMyExamsData()) ?? new List<Models.Import.Subject>();
            var dataStore = DependencyService.Get<SQLiteDataStore>();
            foreach (var item in imported)
            {
                await dataStore.InsertOrReplace(new Subject
                {
                    Name = item.subjectName,
                    Exams = new ObservableCollection<Exam>((item.exams ?? new List<Models.Import.Exam>()).Select(exam => new Exam
                    {
                        Name = exam.examName,
                        ExamDateTime = DateTime.Parse(exam.date, CultureInfo.InvariantCulture)
                    }))
                });
            }
            MessagingCenter.Send(this, Events.IMPORT_COMPLETED, imported.Count > 0);
        }
    }

    /// <summary>
    /// The sender type of the iOS head's messages.
    /// </summary>
    public class iOSEventInterface
    {
    }
}
