namespace StudyPlanner.Models
{
    /// <summary>
    /// One row of the app menu.
    /// </summary>
    public class HomeMenuItem
    {
        public MenuItemType Id { get; set; }
        public string Image { get; set; }
        public string Title { get; set; }
        public bool Border { get; set; }
        public string AltText { get; set; }
    }
}
