/*
 * Produces the accessibility statement as a single HTML string. The body colours come from a
 * virtual property, so the dark subclass changes only those two CSS values and reuses all the
 * markup.
 */
namespace StudyPlanner.Views.Html
{
    /// <summary>
    /// The accessibility statement as HTML, light theme.
    /// </summary>
    public class Accessibility
    {
        /// <summary>
        /// Inserted verbatim after font-family inside the body's style attribute, so it must be CSS
        /// declarations separated by semicolons, with no leading semicolon and no quotes.
        /// </summary>
        protected virtual string Colours => "background:#FFFFFF;color:#000000";

        public string GenerateString()
        {
            // The viewport meta tag makes the page lay out at the device width in a web view.
            return "<html><head><meta name=\"viewport\" content=\"width=device-width\"/></head>" +
                   $"<body style=\"font-family:sans-serif;{Colours}\">" +
                   "<h1>Accessibility</h1>" +
                   "<p>MyStudyPlan aims to be usable by as many people as possible. You should be able to:</p>" +
                   "<ul><li>use the app with a screen reader: buttons and menu links carry names</li>" +
                   "<li>use the dark theme from the menu</li>" +
                   "<li>make text larger with your device's text size setting</li></ul>" +
                   "<p>If something in the app is hard to use, please tell us through \"Report An Issue\" in the menu.</p>" +
                   "</body></html>";
        }
    }

    /// <summary>
    /// The accessibility statement as HTML, dark theme.
    /// </summary>
    public class AccessibilityDark : Accessibility
    {
        protected override string Colours => "background:#222222;color:#FFFFFF";
    }
}
