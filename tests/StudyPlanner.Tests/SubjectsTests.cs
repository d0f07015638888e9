/*
 * Exercises the subjects step through HostRun scripts that begin with the shared first-start
 * commands. The tests cover adding a subject by hand, refusing invalid ones, removing exams and
 * subjects, and importing from the exams app, whose data the host seeds. Outputs are read by
 * index, one per command. The last test calls SubjectValidator directly.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using StudyPlanner.Models.Entities;
using StudyPlanner.Models.Validators;
using Xunit;

namespace StudyPlanner.Tests
{
    /// <summary>
    /// Setup step 1: subjects added by hand, edited, deleted and imported from the exams app.
    /// </summary>
    public class SubjectsTests
    {
        /// <summary>
        /// Opens the manual subject form; the tests read the first command added after it at index
        /// 5.
        /// </summary>
        static readonly string[] NewSubjectForm = HostRun.FirstStart.Concat(new[] { "tap Subjects", "tap Add subject", "tap Add Subject Manually" }).ToArray();

        static string[] With(string[] start, params string[] more) => start.Concat(more).ToArray();

        [Fact]
        public void AddSubjectByHand()
        {
            var host = new HostRun();
            // Element 7 picks the ideal period, 10 and 14 name the two exams, and 15 dates the
            // second exam. Index 5 shows that the form's default exam date is three months from
            // today.
            var steps = host.Steps(With(NewSubjectForm, "show", "type 5 Maths", "pick 7 01hr 00m", "type 10 Paper 1",
                "tap Add", "type 14 Paper 2", "date 15 2027-01-20", "tap tick icon", "show"));
            Assert.Contains($"date {DateTime.Today.AddMonths(3):yyyy-MM-dd}", steps[5]);
            var list = steps.Last();
            Assert.Contains("row \"Maths | Ideal Study Period: | 1hr 00m | Next Exam Date:  | 20 January 2027\"", list);
            // Each output begins with the command it answers, followed by the page heading.
            Assert.StartsWith("show\n== Step1Subjects", list);
            Assert.Contains("[5] label \"\\uF00C\"", list);
        }

        [Fact]
        public void InvalidSubjectIsNotStored()
        {
            var host = new HostRun();
            // Saving an empty form fails on the subject name. Once the subject is named, saving
            // fails because the exam has no name, and leaving by element 1 stores nothing.
            var steps = host.Steps(With(NewSubjectForm, "tap tick icon", "answer Ok", "type 5 Maths", "tap tick icon", "answer Ok", "tap 1", "show"));
            Assert.Contains("[alert] Invalid: Please enter the name of the Subject [Ok]", steps[5]);
            Assert.Contains("[alert] Invalid: Please enter the name of each Exam [Ok]", steps[8]);
            Assert.Contains("No subjects added", steps.Last());
        }

        [Fact]
        public void ExamDeleteNeedsTwoExams()
        {
            var host = new HostRun();
            // Elements 8 to 11 belong to the first exam and 12 onward to the second. Tapping 9
            // with one exam keeps it; after Add, tapping 13 removes the second exam and leaves the
            // first exam's date field 11.
            var steps = host.Steps(With(NewSubjectForm, "tap 9", "show", "tap Add", "tap 13", "show"));
            Assert.Contains("[8] row", steps[6]);
            Assert.DoesNotContain("[12] row", steps[6]);
            Assert.Contains("[11] date 20", steps[9]);
            Assert.DoesNotContain("[12] row", steps[9]);
        }

        [Fact]
        public void EditSubjectAndRemoveAnExam()
        {
            var host = new HostRun();
            host.Run(With(NewSubjectForm, "type 5 Maths", "type 10 Paper 1", "tap Add", "type 14 Paper 2", "date 15 2027-01-20", "tap tick icon"));
            // After the rename and one exam's removal, only Paper 1 is left with its default date,
            // so the next exam date is three months out and the period still reads Automatic.
            var steps = host.Steps("menu Subjects", "tap Maths", "show", "type 5 Mathematics", "tap 9", "tap tick icon", "show");
            Assert.Contains("entry \"Paper 2\"", steps[2]);
            Assert.Contains("row \"Mathematics | Ideal Study Period: | Automatic | Next Exam Date:  | " + DateTime.Today.AddMonths(3).ToString("dd MMMM yyyy"), steps.Last());

            var restarted = host.Steps("menu Subjects", "tap Mathematics", "show");
            Assert.DoesNotContain("Paper 2", restarted.Last());
            Assert.Contains("entry \"Paper 1\"", restarted.Last());
        }

        [Fact]
        public void DeleteSubjectsInEditMode()
        {
            var host = new HostRun();
            host.MyExams(("Maths", new[] { ("Paper 1", DateTime.Today.AddDays(20)) }), ("English", new[] { ("Reading", DateTime.Today.AddDays(10)) }));
            var steps = host.Steps(With(HostRun.FirstStart, "tap Subjects", "tap Add subject", "tap Import from MyExams", "answer Ok",
                "tap Edit subjects", "show", "tap 11", "show", "tap \\uF00D", "show", "tap Edit subjects", "tap 11", "tap tick icon", "show"));
            Assert.Contains("[11] button \"\\uF056\" name=\"Delete\"", steps[7]);
            Assert.DoesNotContain("Maths", steps[9]);
            Assert.Contains("Maths", steps[11]);
            Assert.DoesNotContain("Maths", steps.Last());
            Assert.Contains("English", steps.Last());

            Assert.DoesNotContain("Maths", host.Steps("menu Subjects", "show").Last());
        }

        [Fact]
        public void ImportFromTheExamsApp()
        {
            var host = new HostRun();
            var absent = host.Steps(With(HostRun.FirstStart, "tap Subjects", "tap Add subject", "tap Import from MyExams", "show", "tap Download MyExams"));
            Assert.Contains("You do not have MyExams installed", absent[5]);
            Assert.Contains("[browser] https://store.example/android/myexams", absent[6]);

            // An empty JSON array in myexams.json makes the import report that there are no exams
            // rather than a missing app.
            File.WriteAllText(Path.Combine(host.Data, "myexams.json"), "[]");
            var empty = host.Steps("tap Close", "menu Subjects", "tap Add subject", "tap Import from MyExams");
            Assert.Contains("[alert] Warning: You do not currently have any Exams to import. [Ok]", empty[3]);

            host.MyExams(("Physics", new[] { ("Paper 1", new DateTime(2027, 5, 3)), ("Paper 2", new DateTime(2027, 5, 10)) }));
            var imported = host.Steps("menu Subjects", "tap Add subject", "tap Import from MyExams", "answer Ok", "show");
            Assert.Contains("[alert] Success!: Your Exams have been imported. [Ok]", imported[2]);
            // Physics has exams on 3 and 10 May 2027, and the row shows the earlier date as the
            // next exam.
            Assert.Contains("row \"Physics | Ideal Study Period: | Automatic | Next Exam Date:  | 03 May 2027\"", imported[4]);
        }

        [Fact]
        public void NextGoesToPriorityAndBeginStudyPlanWaitsForAllSteps()
        {
            var host = new HostRun();
            var plan = host.WithPlan();
            // Index 6 is the list after six plan commands: subjects are shown but Begin Study Plan
            // is not. The button appears once the rest of the plan has run.
            var steps = host.Steps(With(plan.Take(6).ToArray(), "show", "tap Next Page", "show"));
            Assert.Contains("row \"English", steps[6]);
            Assert.DoesNotContain("Begin Study Plan", steps[6]);
            Assert.Contains("== Step2Priority", steps[8]);

            Assert.Contains("button \"Begin Study Plan\"", host.Steps(With(plan.Skip(6).ToArray(), "menu Subjects", "show")).Last());
        }

        [Fact]
        public void SubjectValidatorChecksEveryExam()
        {
            _ = InApp.Host;
            var subject = new Subject { Name = "Maths", Exams = new ObservableCollection<Exam> { new Exam { Name = "Paper 1" }, new Exam() } };
            var result = new SubjectValidator().Validate(subject);
            // The unnamed second exam gives exactly this one error, even though the first exam is
            // named.
            Assert.Equal(new[] { "Please enter the name of each Exam" }, result.Errors.Select(e => e.ErrorMessage));

            subject.Exams[1].Name = "Paper 2";
            Assert.True(new SubjectValidator().Validate(subject).IsValid);
        }
    }
}
