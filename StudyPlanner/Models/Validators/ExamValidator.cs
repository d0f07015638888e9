using FluentValidation;
using StudyPlanner.Models.Entities;

namespace StudyPlanner.Models.Validators
{
    /// <summary>
    /// Validates one exam of a subject.
    /// </summary>
    public class ExamValidator : AbstractValidator<Exam>
    {
        public ExamValidator()
        {
            RuleFor(x => x.Name)
                .NotEmpty()
                .WithMessage("Please enter the name of each Exam");
        }
    }
}
