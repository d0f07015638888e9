/*
 * Renders session groups as an HTML page: one heading per group followed by a two-column table
 * with a row per session. The result is a complete document string.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;
using StudyPlanner.Models;

namespace StudyPlanner.Views.Html
{
    /// <summary>
    /// The study plan as an HTML page: each date with its sessions (subject and length).
    /// </summary>
    public class MyPlanHtml
    {
        /// <summary>
        /// Must be set before GenerateString is called; a null Model makes the loop throw
        /// NullReferenceException.
        /// </summary>
        public List<ExamSessionGrouping> Model { get; set; }

        public string GenerateString()
        {
            var html = new StringBuilder("<html><body style=\"font-family:sans-serif\"><h1>My Study Plan</h1>");
            foreach (var group in Model)
            {
                // Headings and subject names are HTML-encoded, so characters such as < or & show
                // as text. StudyLengthStrHtml is inserted unencoded, as markup.
                html.Append($"<h2>{WebUtility.HtmlEncode(group.Heading)}</h2><table><tr><th>Subject</th><th>Length</th></tr>");
                foreach (var session in group.Sessions)
                {
                    // A session with no Subject makes HtmlEncode receive null, which gives an
                    // empty cell.
                    html.Append($"<tr><td>{WebUtility.HtmlEncode(session.Subject?.Name)}</td><td>{session.StudyLengthStrHtml}</td></tr>");
                }
                html.Append("</table>");
            }
            return html.Append("</body></html>").ToString();
        }
    }
}
