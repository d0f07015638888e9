/*
 * Lists menu destinations without explicit values, so each member takes its zero-based position
 * and inserting one shifts every later number.
 */
namespace StudyPlanner.Models
{
    /// <summary>
    /// Pages reachable from the app menu.
    /// </summary>
    public enum MenuItemType
    {
        /// <summary>
        /// Browse is first, so it equals zero and is the default of an unassigned MenuItemType.
        /// </summary>
        Browse,
        Home,
        AddImport,
        AddManual,
        Subjects,
        Priority,
        Availability,
        Resources,
        History,
        MyPlan,
        MyProgress,
        Export,
        Accessibility,
        Test,
        Report,
        Dark,
        Privacy,
        Light,
        StudySessions
    }
}
