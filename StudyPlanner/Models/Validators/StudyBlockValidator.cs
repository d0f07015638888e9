/*
 * FluentValidation rules for a StudyBlock: a non-empty Tag, a start no later than the end, some
 * weekly study time, and no other stored block on any day of its range. Passing isDefault drops
 * the rule that the end must be strictly after the start. The overlap rule gets SQLiteDataStore
 * from the Xamarin.Forms DependencyService and waits synchronously on each query.
 */
using System.Threading.Tasks;
using FluentValidation;
using StudyPlanner.Models.Entities;
using StudyPlanner.Services;
using Xamarin.Forms;

namespace StudyPlanner.Models.Validators
{
    public class StudyBlockValidator : AbstractValidator<StudyBlock>
    {
        public StudyBlockValidator(bool isDefault = false)
        {
            RuleFor(x => x.Tag)
                .NotEmpty()
                .WithMessage("Please give this Study Block a Tag. Example: Holiday Week");
            RuleFor(x => x.StartDateTime)
                .LessThanOrEqualTo(x => x.EndDateTime)
                .WithMessage("Start time cannot be greater than End time.");;
            if (!isDefault)
            {
                RuleFor(x => x.EndDateTime)
                    .GreaterThan(x => x.StartDateTime)
                    .WithMessage("End time cannot be equal to Start time.");;
            }
            RuleFor(x => x)
                .Must(studyPeriodRequired)
                .WithMessage("Please enter some study periods");
            RuleFor(x => x)
                .Must(checkOnlyBlockInRange)
                .WithMessage("Already a block created within these dates.");
        }

        private bool studyPeriodRequired(StudyBlock studyBlock)
        {
            // Only default blocks fail on a zero weekly total. Non-default blocks pass whatever
            // their minutes.
            if (studyBlock.StudyPerWeek == 0  && studyBlock.IsDefault)
            {
                return false;
            }
            return true;
        }
        
        private bool checkOnlyBlockInRange(StudyBlock arg)
        {
            SQLiteDataStore DataStore = DependencyService.Get<SQLiteDataStore>();
            var weekBool = false;
            var day = arg.StartDateTime;
            // Walks every day from start to end inclusive, so a three-day block issues three
            // queries. A default block has both dates at DateTime.MinValue, so it gets exactly
            // one.
            while (day.Date <= arg.EndDateTime.Date)
            {
                var blocksFound = Task.Run(async () => await DataStore.FindStudyBlocksInRange(day.ToString("s"), arg.Id));
                // Blocks the calling thread until each lookup finishes, and the loop runs through
                // every remaining day even after a hit.
                blocksFound.Wait();
                if (blocksFound.Result.Count > 0)
                {
                    weekBool = true;
                }
                day = day.AddDays(1);
            }
            if (weekBool)
            {
                return false;
            }
            return true;
        }
    }
}
