using FluentValidation;
using StudyPlanner.Models.Entities;

namespace StudyPlanner.Models.Validators
{
    /// <summary>
    /// Validates a session added to the plan by hand.
    /// </summary>
    public class ExamSessionValidator : AbstractValidator<ExamSession>
    {
        public ExamSessionValidator()
        {
            RuleFor(x => x.Subject)
                .NotNull()
                .WithMessage("Please select a Subject");
            RuleFor(x => x.StudyLength)
                .GreaterThan(0)
                .WithMessage("Please select a study Duration");
        }
    }
}
