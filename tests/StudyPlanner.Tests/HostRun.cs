using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StudyPlanner.Tests
{
    /// <summary>
    /// Runs the app in the host stand-in as a person would: a separate process on a data folder,
    /// with typed commands piped in. Each test starts from a fresh data folder; the meta file's
    /// address points at this machine, where nothing answers unless a test serves it.
    /// </summary>
    public class HostRun
    {
        public string Data { get; } = Directory.CreateTempSubdirectory("studyplanner-").FullName;

        /// <summary>
        /// Dismisses the two first-start popups: the privacy policy and the exams app detection.
        /// </summary>
        public static readonly string[] FirstStart = { "tap Accept", "tap Close" };

        public HostRun(string metaFileUrl = "http://127.0.0.1:9/meta.txt")
        {
            File.WriteAllText(Path.Combine(Data, "preferences.json"), $"{{\"meta_file_url\": \"{metaFileUrl}\"}}");
        }

        /// <summary>
        /// Writes the exams app's data: subject name, then exam name and date pairs.
        /// </summary>
        public void MyExams(params (string subject, (string exam, DateTime date)[] exams)[] subjects)
        {
            var json = string.Join(",", subjects.Select(s => $"{{\"subjectName\":\"{s.subject}\",\"exams\":[" +
                string.Join(",", s.exams.Select(e => $"{{\"examName\":\"{e.exam}\",\"date\":\"{e.date:yyyy-MM-dd}\"}}")) + "]}"));
            File.WriteAllText(Path.Combine(Data, "myexams.json"), "[" + json + "]");
        }

        /// <summary>
        /// A plan a person made: Maths (exam in 20 days, priority 80) and English (exam in 10 days,
        /// priority 40) imported from the exams app, two hours a day in the default week, then
        /// "Begin Study Plan". Ends on My Plan.
        /// </summary>
        public string[] WithPlan()
        {
            MyExams(("Maths", new[] { ("Paper 1", DateTime.Today.AddDays(20)) }), ("English", new[] { ("Reading", DateTime.Today.AddDays(10)) }));
            return FirstStart.Concat(new[] { "menu Subjects", "tap Add subject", "tap Import from MyExams", "answer Ok",
                "menu Priority", "slide 12 80", "slide 14 40", "menu Availability", "tap add availability" })
                .Concat(Enumerable.Range(0, 7).Select(day => $"pick {5 + 2 * day} 02hr 00m"))
                .Concat(new[] { "tap tick icon", "tap Begin Study Plan" }).ToArray();
        }

        /// <summary>
        /// Starts the app, types the commands, quits, and returns everything the host printed.
        /// </summary>
        public string Run(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "StudyPlanner.Host.dll"), "--data", Data })
                start.ArgumentList.Add(arg);
            using var process = Process.Start(start);
            process.StandardInput.Write(string.Join("\n", commands.Append("quit")) + "\n");
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEndAsync();
            var errors = process.StandardError.ReadToEndAsync();
            Assert.True(process.WaitForExit(120_000), "the host did not quit");
            Assert.True(process.ExitCode == 0, output.Result + errors.Result);
            return output.Result;
        }

        /// <summary>
        /// Starts the app, types the commands and quits; item i is what command i printed.
        /// </summary>
        public string[] Steps(params string[] commands)
        {
            var output = Run(commands);
            var steps = ("\n" + output).Split("\n> ");
            Assert.True(steps.Length > commands.Length, output);
            return steps.Skip(1).Take(commands.Length).ToArray();
        }

        public string Outbox(string file) =>
            File.ReadAllText(Directory.GetFiles(Path.Combine(Data, "outbox"), file, SearchOption.AllDirectories).OrderBy(f => f).Last());
    }
}
