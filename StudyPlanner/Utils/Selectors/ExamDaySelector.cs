using StudyPlanner.Models.Entities;
using Xamarin.Forms;

namespace StudyPlanner.Utils.Selectors
{
    /// <summary>
    /// Sessions on a day that holds an exam get ValidTemplate, all others InvalidTemplate.
    /// </summary>
    public class ExamDaySelector : DataTemplateSelector
    {
        public DataTemplate ValidTemplate { get; set; }
        public DataTemplate InvalidTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return item is ExamSession session && session.IsExamDay ? ValidTemplate : InvalidTemplate;
        }
    }
}
