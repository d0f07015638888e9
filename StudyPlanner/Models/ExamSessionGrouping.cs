using System.Collections.ObjectModel;
using StudyPlanner.Models.Entities;
using Xamarin.Forms;

namespace StudyPlanner.Models
{
    /// <summary>
    /// The sessions of one date under their heading; grouped lists enumerate the group itself.
    /// </summary>
    public class ExamSessionGrouping : ObservableCollection<ExamSession>
    {
        public string Heading { get; set; }
        public Style HeadingStyle { get; set; }
        public ObservableCollection<ExamSession> Sessions => this;
    }
}
