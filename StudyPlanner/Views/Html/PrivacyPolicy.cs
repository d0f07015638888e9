/*
 * Produces the privacy policy as a single HTML string whose body colours come from a virtual
 * property. The dark subclass overrides only that property, so all the text is shared between the
 * two themes.
 */
namespace StudyPlanner.Views.Html
{
    /// <summary>
    /// The privacy policy as HTML, light theme.
    /// </summary>
    public class PrivacyPolicy
    {
        /// <summary>
        /// CSS declarations placed after font-family in the body's style attribute: white
        /// background and black text.
        /// </summary>
        protected virtual string Colours => "background:#FFFFFF;color:#000000";

        public string GenerateString()
        {
            // Only Colours is interpolated; everything else is constant text, so changing the
            // policy means editing these literals. The result is a full document, suitable for an
            // HtmlWebViewSource.
            return "<html><head><meta name=\"viewport\" content=\"width=device-width\"/></head>" +
                   $"<body style=\"font-family:sans-serif;{Colours}\">" +
                   "<h1>Privacy Policy</h1>" +
                   "<p>MyStudyPlan keeps your subjects, exams, availability, study plan and study times on this device only.</p>" +
                   "<p>When you import from the MyExams app, the subjects and exam dates it holds on this device are copied into MyStudyPlan.</p>" +
                   "<p>Anonymous usage events (which pages are opened and which features are used) are collected to improve the app. They hold no names, exams or study times.</p>" +
                   "<p>Exports by e-mail and to your calendar happen only when you ask for them, through the mail and calendar apps of your device.</p>" +
                   "<p>Removing the app removes all of its data.</p>" +
                   "</body></html>";
        }
    }

    /// <summary>
    /// The privacy policy as HTML, dark theme.
    /// </summary>
    public class PrivacyPolicyDark : PrivacyPolicy
    {
        /// <summary>
        /// Same markup, with a dark grey background and white text.
        /// </summary>
        protected override string Colours => "background:#222222;color:#FFFFFF";
    }
}
