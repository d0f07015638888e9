/*
 * Renders per-subject progress results as one HTML table with a header row and one row per result.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;
using StudyPlanner.Models.Queries;

namespace StudyPlanner.Views.Html
{
    /// <summary>
    /// Study progress as an HTML page: each subject with time studied, time remaining and percent.
    /// </summary>
    public class MyProgressHtml
    {
        /// <summary>
        /// Must be set before GenerateString is called; a null Model makes the loop throw
        /// NullReferenceException.
        /// </summary>
        public List<MyProgressResult> Model { get; set; }

        public string GenerateString()
        {
            var html = new StringBuilder("<html><body style=\"font-family:sans-serif\"><h1>My Study Progress</h1>" +
                                         "<table><tr><th>Subject</th><th>Time Studied</th><th>Time Remaining</th><th>Progress</th></tr>");
            foreach (var result in Model)
            {
                // Only the subject name is encoded; the two time strings go in unencoded.
                // ProgressFull gets a percent sign appended, so 40 shows as 40%.
                html.Append($"<tr><td>{WebUtility.HtmlEncode(result.Subject)}</td><td>{result.TimeStudiedStrHtml}</td>" +
                            $"<td>{result.TimeRemainingStrHtml}</td><td>{result.ProgressFull}%</td></tr>");
            }
            return html.Append("</table></body></html>").ToString();
        }
    }
}
