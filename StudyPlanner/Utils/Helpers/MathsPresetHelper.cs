/*
 * Holds maths preset names in static read-only arrays that last for the whole run of the app: the
 * course names, and the topic list for Higher.
 */
namespace StudyPlanner.Utils.Helpers
{
    /// <summary>
    /// Static maths preset helper class, stores maths presets in memory
    /// </summary>
    public static class MathsPresetHelper
    {
        /// <summary>
        /// Four course names, from National 4 to Advanced Higher. Readonly only stops the field
        /// from being reassigned, so callers can still overwrite its elements.
        /// </summary>
        public static readonly string[] MathPresets = new[]
        { 
            "National 4 Maths",
            "National 5 Maths",
            "Higher Maths",
            "Advanced Higher Maths"
        };

        /// <summary>
        /// Eighteen topic names for Higher Maths, in a fixed order.
        /// </summary>
        public readonly static string[] HigherPresets = new[]
        {
            "Statistics",
            "Rational and irrational numbers",
            "Surds",
            "Polynomials and quadratics",
            "Scatter graphs and lines of best fit",
            "Straight line",
            "Stepwise refinement of area under a curve",
            "Basic set theory",
            "Circles",
            "Conditional Probability",
            "The addition law with independent events",
            "Evaluating Sin, Cos, Tan of any angle",
            "Use of trig ratios for specific angles",
            "Trig equations",
            "Functions and composite functions",
            "Discontinuous functions and asymptotes",
            "Differentiation of basic function types",
            "Chain rule"
        };
    }
}
