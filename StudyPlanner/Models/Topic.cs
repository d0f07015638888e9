/*
 * Defines the topic record kept in the tb_Topic SQLite table and linked to its subject, together
 * with a FluentValidation validator that checks the topic name.
 */
using StudyPlanner.Utils.Converters;
using System.Xml.Serialization;
using static StudyPlanner.DifficultyLevels.Levels;
using StudyPlanner.Services;
using StudyPlanner.ViewModels;
using FluentValidation;
using Xamarin.Forms;
using SQLite;
using SQLiteNetExtensions.Attributes;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;

namespace StudyPlanner.Models
{
    [Table("tb_Topic")]
    public class Topic : Bindable
    {
        //Topic attributes

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Name { get; set; }
        public bool Completed { get; set; }
        /// <summary>
        /// OutlineConverter turns any value above zero into "1" and zero or below into "0".
        /// </summary>
        public int OutlineID { get; set; }
        /// <summary>
        /// SQLite-Net Extensions uses this foreign key to load and store the Subject property
        /// below.
        /// </summary>
        [ForeignKey(typeof(Subject))]
        public int SubjectID { get; set; }
        [OneToOne]
        public Subject Subject { get; set; }
    }

    /// <summary>
    /// Validation class
    /// </summary>
    public class TopicValidator : AbstractValidator<Topic>
    {
        /// <summary>
        /// Rules assigned to name attribute
        /// </summary>
        public TopicValidator()
        {
            #region Name Validation

            // Rejects a null or empty name; a name made only of spaces still passes, because
            // MinimumLength counts characters.
            RuleFor(t => t.Name).NotNull().MinimumLength(1);

            #endregion
        }
    }
    
}
