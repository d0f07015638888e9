/*
 * Drives the priorities step. Refresh loads study blocks, the default study block and subjects
 * from DataStore on the main thread and stores the subjects list. It then sets the page's
 * Step2FirstStep, Step2MiddleStep and Step2FinalStep resources to the app-wide StepComplete,
 * StepIncomplete or StepDisabled styles, and HasNoSubjects tracks whether the list is empty.
 */
using StudyPlanner.Models.Entities;
using StudyPlanner.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace StudyPlanner.ViewModels
{
    public class Step2ViewModel : BaseViewModel
    {
        private List<Subject> subjects = new List<Subject>();
        private bool hasNoSubjects = true;
        private bool showContinue = false;

        public List<Subject> Subjects
        {
            get => subjects;
            set => SetProperty(ref subjects, value);
        }

        public bool HasNoSubjects
        {
            get
            {
                return hasNoSubjects;
            }
            set => SetProperty(ref hasNoSubjects, value);

        }

        public bool ShowContinue
        {
            get
            {
                return showContinue;
            }
            set => SetProperty(ref showContinue, value);

        }

        public ICommand TabButtonPressed { get; }
        public Step2ViewModel()
        {
            Title = "Priorities";

        }

        /// <summary>
        /// Takes the Step2Priority page because it owns the resource keys. The work runs on the
        /// main thread, and any exception is caught and discarded, keeping assignments made before
        /// it.
        /// </summary>
        public async Task Refresh(Step2Priority contentPage)
        {
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                try
                {

                    // Both block lookups feed only the final-step style.
                    var StudyBlocks = await DataStore.GetStudyBlocksAsync();
                    var DefaultStudyBlock = await DataStore.GetDefaultStudyBlock();

                    Subjects = await DataStore.GetSubjectsAsync();

                    //Any subject with a priority greater than 0
                    Subject prioritisedSubject = Subjects.Where(x => x.Priority > 0).FirstOrDefault();


                    // The final step is disabled without a default block, incomplete with one but
                    // no study blocks, and complete otherwise; unlike step 1, the subject checks
                    // below never change it.
                    if (DefaultStudyBlock == null)
                    {
                        contentPage.Resources["Step2FinalStep"] = Application.Current.Resources["StepDisabled"];
                    }
                    else if (StudyBlocks.Count == 0)
                    {
                        contentPage.Resources["Step2FinalStep"] = Application.Current.Resources["StepIncomplete"];
                    }
                    else
                    {
                        contentPage.Resources["Step2FinalStep"] = Application.Current.Resources["StepComplete"];
                    }


                    // With no subjects both the first and middle steps show incomplete, where step
                    // 1 shows the middle one as disabled.
                    if (Subjects.Count == 0)
                    {
                        HasNoSubjects = true;

                        contentPage.Resources["Step2FirstStep"] = Application.Current.Resources["StepIncomplete"];
                        contentPage.Resources["Step2MiddleStep"] = Application.Current.Resources["StepIncomplete"];
                    }
                    else
                    {
                        HasNoSubjects = false;
                        contentPage.Resources["Step2FirstStep"] = Application.Current.Resources["StepComplete"];

                        // For example, three subjects all with Priority 0 give first Complete and
                        // middle Incomplete; raising any one above zero makes middle Complete.
                        if (prioritisedSubject == null)
                        {
                            contentPage.Resources["Step2MiddleStep"] = Application.Current.Resources["StepIncomplete"];
                        }
                        else
                        {
                            contentPage.Resources["Step2MiddleStep"] = Application.Current.Resources["StepComplete"];
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            });





        }
    }
}
