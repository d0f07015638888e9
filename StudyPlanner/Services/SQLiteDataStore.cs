using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using StudyPlanner.Models.Entities;
using StudyPlanner.Models.Queries;
using Xamarin.Essentials;

namespace StudyPlanner.Services
{
    /// <summary>
    /// The app's store: one SQLite file in the app-data folder. Navigation properties are loaded
    /// here; a subject's exams, and a session's subject, exam and study block, come with them.
    /// </summary>
    public class SQLiteDataStore
    {
        readonly SQLiteAsyncConnection Database;

        public SQLiteDataStore()
        {
            Database = new SQLiteAsyncConnection(Path.Combine(FileSystem.AppDataDirectory, "studyplanner.db3"));
            Database.CreateTablesAsync<Subject, Exam, StudyBlock, ExamSession>().Wait();
        }

        static string Today => DateTime.Today.ToString("s");

        public async Task<List<Subject>> GetSubjectsAsync()
        {
            var subjects = await Database.Table<Subject>().ToListAsync();
            foreach (var subject in subjects)
            {
                await LoadExams(subject);
            }
            return subjects;
        }

        async Task LoadExams(Subject subject)
        {
            subject.Exams = new ObservableCollection<Exam>(
                await Database.QueryAsync<Exam>("select * from Exam where SubjectId = ? order by ExamDate", subject.Id));
        }

        public Task<List<StudyBlock>> GetStudyBlocksAsync()
        {
            return Database.QueryAsync<StudyBlock>("select * from StudyBlock order by IsDefault desc, StartDate");
        }

        public Task<StudyBlock> GetDefaultStudyBlock()
        {
            return Database.Table<StudyBlock>().Where(block => block.IsDefault).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Dated blocks whose range holds the day (an "s" formatted date), leaving out the block
        /// with excludeId.
        /// </summary>
        public Task<List<StudyBlock>> FindStudyBlocksInRange(string day, int? excludeId)
        {
            return Database.QueryAsync<StudyBlock>(
                "select * from StudyBlock where IsDefault = 0 and StartDate <= ? and EndDate >= ? and (? is null or Id <> ?)",
                day, day, excludeId, excludeId);
        }

        public async Task<ExamSession> GetExamSession(int id)
        {
            var session = await Database.FindAsync<ExamSession>(id);
            if (session != null)
            {
                await LoadSession(session);
            }
            return session;
        }

        async Task<List<ExamSession>> LoadSessions(string query, params object[] args)
        {
            var sessions = await Database.QueryAsync<ExamSession>(query, args);
            foreach (var session in sessions)
            {
                await LoadSession(session);
            }
            return sessions;
        }

        async Task LoadSession(ExamSession session)
        {
            session.Subject = await Database.FindAsync<Subject>(session.SubjectId);
            if (session.Subject != null)
            {
                await LoadExams(session.Subject);
            }
            session.Exam = await Database.FindAsync<Exam>(session.ExamId);
            session.StudyBlock = await Database.FindAsync<StudyBlock>(session.StudyBlockId);
        }

        /// <summary>
        /// Sessions in date order; with fromToday only those dated today or later.
        /// </summary>
        public Task<List<ExamSession>> GetExamSessions(bool fromToday)
        {
            return LoadSessions("select * from ExamSession where SessionDate >= ? order by SessionDate, Id", fromToday ? Today : "");
        }

        /// <summary>
        /// Sessions before today, newest first.
        /// </summary>
        public Task<List<ExamSession>> GetOldExamSessions()
        {
            return LoadSessions("select * from ExamSession where SessionDate < ? order by SessionDate desc, Id", Today);
        }

        /// <summary>
        /// Exams dated from start to end, in date order; exam dates are local times.
        /// </summary>
        public Task<List<Exam>> GetExamsBetween(DateTime start, DateTime end)
        {
            return Database.QueryAsync<Exam>("select * from Exam where ExamDate >= ? and ExamDate <= ? order by ExamDate", Local(start), Local(end));
        }

        /// <summary>
        /// The first exam dated at start or later, or null.
        /// </summary>
        public async Task<Exam> GetNextExam(DateTime start)
        {
            return (await Database.QueryAsync<Exam>("select * from Exam where ExamDate >= ? order by ExamDate limit 1", Local(start))).FirstOrDefault();
        }

        static string Local(DateTime time) => (time.Kind == DateTimeKind.Utc ? time.ToLocalTime() : time).ToString("s");

        public Task<int> CountExamsSessionsFromToday()
        {
            return Database.ExecuteScalarAsync<int>("select count(*) from ExamSession where SessionDate >= ?", Today);
        }

        /// <summary>
        /// Per subject, the seconds studied and the seconds left in its sessions dated from
        /// `from` (inclusive) to `to` (exclusive); without dates, in all its sessions.
        /// </summary>
        public Task<List<MyProgressResult>> GetTotalProgress(DateTime? from = null, DateTime? to = null)
        {
            return Database.QueryAsync<MyProgressResult>(
                "select s.Name as Subject, sum(e.StudiedTimeLength) as TimeStudied, " +
                "sum(max(e.StudyLength * 60 - e.StudiedTimeLength, 0)) as TimeRemaining " +
                "from ExamSession e join Subject s on s.Id = e.SubjectId " +
                "where e.SessionDate >= ? and e.SessionDate < ? group by s.Id order by s.Name",
                from?.ToString("s") ?? "", to?.ToString("s") ?? "9999");
        }

        /// <summary>
        /// Stores a new item or replaces the stored one and returns it. A subject's exams follow
        /// it, and exams taken out of it are deleted; a session takes the ids of its subject, exam
        /// and study block.
        /// </summary>
        public async Task<T> InsertOrReplace<T>(T item)
        {
            if (item is ExamSession session)
            {
                session.SubjectId = session.Subject?.Id ?? session.SubjectId;
                session.ExamId = session.Exam?.Id ?? session.ExamId;
                session.StudyBlockId = session.StudyBlock?.Id ?? session.StudyBlockId;
            }
            await Save(item);
            if (item is Subject subject && subject.Exams != null)
            {
                foreach (var exam in subject.Exams)
                {
                    exam.SubjectId = subject.Id;
                    await Save(exam);
                }
                foreach (var removed in await Database.QueryAsync<Exam>("select * from Exam where SubjectId = ?", subject.Id))
                {
                    if (!subject.Exams.Any(exam => exam.Id == removed.Id))
                    {
                        await Database.DeleteAsync<Exam>(removed.Id);
                    }
                }
            }
            return item;
        }

        async Task Save(object item)
        {
            var id = (int?)item.GetType().GetProperty("Id").GetValue(item);
            if (id == null)
            {
                await Database.InsertAsync(item);
            }
            else
            {
                await Database.InsertOrReplaceAsync(item);
            }
        }

        public Task<int> Update<T>(T item)
        {
            return Database.UpdateAsync(item);
        }

        /// <summary>
        /// Deletes the items with these ids; a subject takes its exams and sessions with it, a
        /// study block its sessions.
        /// </summary>
        public async Task DeleteAll<T>(List<object> ids)
        {
            foreach (var id in ids)
            {
                if (typeof(T) == typeof(Subject))
                {
                    await Database.ExecuteAsync("delete from Exam where SubjectId = ?", id);
                    await Database.ExecuteAsync("delete from ExamSession where SubjectId = ?", id);
                }
                else if (typeof(T) == typeof(StudyBlock))
                {
                    await Database.ExecuteAsync("delete from ExamSession where StudyBlockId = ?", id);
                }
                await Database.DeleteAsync<T>(id);
            }
        }
    }
}
