/*
 * Validates a Subject: its Name must not be empty, and each item in Exams is checked with
 * ExamValidator.
 */
using FluentValidation;
using StudyPlanner.Models.Entities;

namespace StudyPlanner.Models.Validators
{
    public class SubjectValidator : AbstractValidator<Entities.Subject>
    {
        public SubjectValidator()
        {
            RuleFor(x => x.Name)
                .NotEmpty()
                .WithMessage("Please enter the name of the Subject");
            RuleForEach(x => x.Exams).SetValidator(new ExamValidator());
        }
    }
}
