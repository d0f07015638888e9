using System.Collections.ObjectModel;

namespace StudyPlanner.Models
{
    /// <summary>
    /// Abstract class allowing to represent any object (Header, Exam, Topic) of generic PresentationItemContainer
    /// </summary>
    abstract class PresentationItem
    {
    }

    /// <summary>
    /// Generic container class for lists of PresentationItems
    /// </summary>
    /// 
    /// <typeparam name="T"> Any type of PresentationItem</typeparam>
    class PresentationItemContainer<T> : ObservableCollection<T>
    {
    }
}
