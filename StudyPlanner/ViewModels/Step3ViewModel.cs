/*
 * Drives the availability step. Refresh reloads study blocks and subjects from DataStore on the
 * main thread. It then decides whether the continue button shows, whether block editing is
 * allowed, and which of StepComplete, StepIncomplete or StepDisabled each of Step3FirstStep,
 * Step3MiddleStep and Step3FinalStep uses. Unlike the other steps it never reads the default study
 * block, so the final step depends on block count alone.
 */
using StudyPlanner.Models.Entities;
using StudyPlanner.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace StudyPlanner.ViewModels
{
    public class Step3ViewModel : BaseViewModel
    {
        private ObservableCollection<StudyBlock> blocks = new ObservableCollection<StudyBlock>();
        private bool hasNoBlocks = true;
        /// <summary>
        /// Public fields behind the read-only warning properties; assigning them raises no property
        /// change.
        /// </summary>
        public string warningTitle = "No blocks are set";
        public string warningContent = "Use the add button below to add your availability block.";
        private bool editEnabled = false;
        private bool showContinue = false;
        private bool editMode = false;




        public ObservableCollection<StudyBlock> StudyBlocks
        {
            get => blocks;
            set => SetProperty(ref blocks, value);
        }

        public bool HasNoBlocks
        {
            get
            {
                return hasNoBlocks;
            }
            set => SetProperty(ref hasNoBlocks, value);

        }

        public bool EditEnabled
        {
            get
            {
                return editEnabled;
            }
            set => SetProperty(ref editEnabled, value);

        }
        public bool ShowContinue
        {
            get
            {
                return showContinue;
            }
            set => SetProperty(ref showContinue, value);

        }

        public bool IsEditModeOn
        {
            get
            {
                return editMode;
            }
            set => SetProperty(ref editMode, value);

        }

        public ICommand TabButtonPressed { get; }

        public string WarningTitle
        {
            get => warningTitle;
        }

        public string WarningContent
        {
            get => warningContent;
        }


        public Step3ViewModel()
        {

            Title = "Availability";

        }

        /// <summary>
        /// Expects the Step3Availability page holding the step resource keys. The work is
        /// marshalled to the main thread, and any exception is caught and discarded after whatever
        /// partial updates were already made.
        /// </summary>
        public async Task Refresh(Step3Availability contentPage)
        {
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    // StudyBlocks is replaced before the checks below, which read its Count.
                    StudyBlocks = new ObservableCollection<StudyBlock>(await DataStore.GetStudyBlocksAsync());


                    var subjects = await DataStore.GetSubjectsAsync();
                    // Only whether any subject has Priority above zero matters, not which one.
                    Subject prioritisedSubject = subjects.Where(x => x.Priority > 0).FirstOrDefault();

                    //Check the button is visible
                    if (subjects.Count > 0 && StudyBlocks.Count > 0 && prioritisedSubject != null)
                    {
                        // Continue needs all three conditions: at least one subject, at least one
                        // block and a subject with Priority above zero.
                        ShowContinue = true;
                    }
                    else
                    {
                        ShowContinue = false;
                    }



                    // No subjects marks the first step incomplete and the middle step disabled, as
                    // step 1 does.
                    if (subjects.Count == 0)
                    {
                        contentPage.Resources["Step3FirstStep"] = Application.Current.Resources["StepIncomplete"];
                        contentPage.Resources["Step3MiddleStep"] = Application.Current.Resources["StepDisabled"];
                    }
                    else
                    {
                        contentPage.Resources["Step3FirstStep"] = Application.Current.Resources["StepComplete"];
                        if (prioritisedSubject == null)
                        {
                            contentPage.Resources["Step3MiddleStep"] = Application.Current.Resources["StepIncomplete"];
                        }
                        else
                        {
                            contentPage.Resources["Step3MiddleStep"] = Application.Current.Resources["StepComplete"];
                        }

                    }

                    // Block count alone sets HasNoBlocks, the final step and EditEnabled.
                    if (StudyBlocks.Count == 0)
                    {
                        HasNoBlocks = true;
                        EditEnabled = false;

                        contentPage.Resources["Step3FinalStep"] = Application.Current.Resources["StepIncomplete"];

                    }
                    else
                    {
                        HasNoBlocks = false;
                        contentPage.Resources["Step3FinalStep"] = Application.Current.Resources["StepComplete"];

                        // Editing needs at least two blocks: with one block the final step is
                        // complete but EditEnabled stays false, and with two or more it turns on.
                        if (StudyBlocks.Count == 1)
                        {
                            EditEnabled = false;
                        }
                        else
                        {
                            EditEnabled = true;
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
