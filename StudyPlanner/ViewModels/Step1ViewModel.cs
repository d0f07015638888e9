/*
 * Drives the subjects step of a three-step setup flow. Refresh reads study blocks, the default
 * study block and subjects from DataStore on the main thread and republishes the subjects for
 * binding. It then swaps the page's Step1FirstStep, Step1MiddleStep and Step1FinalStep resources
 * among the app-wide StepComplete, StepIncomplete and StepDisabled styles. The warning text is
 * fixed and exposed read-only, while EditEnabled and HasNoSubjects follow whether any subject
 * exists.
 */
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Input;
using StudyPlanner.Models.Entities;
using Xamarin.Forms;
using StudyPlanner.Views;
using System.Linq;

namespace StudyPlanner.ViewModels
{
    public class Step1ViewModel : BaseViewModel
    {
        private ObservableCollection<Subject> subjects = new ObservableCollection<Subject>();
        private bool hasNoSubjects = true;
        /// <summary>
        /// Public fields backing the read-only WarningTitle and WarningContent properties; changing
        /// them raises no property change.
        /// </summary>
        public string warningTitle = "No subjects added";
        public string warningContent = "You must have subjects added to start your study plan. You can add subjects using the MyExams app, if you do not have that installed you can manually add your exams.";
        private bool editEnabled = false;
        private bool editMode = false;
        private bool showContinue = false;


        public ObservableCollection<Subject> Subjects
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

        public bool EditEnabled
        {
            get
            {
                return editEnabled;
            }
            set => SetProperty(ref editEnabled, value);

        }

        public bool IsEditModeOn
        {
            get
            {
                return editMode;
            }
            set => SetProperty(ref editMode, value);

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

        public string WarningTitle
        {
            get => warningTitle;
        }

        public string WarningContent
        {
            get => warningContent;
        }

        public Step1ViewModel()
        {
            Title = "Subjects";

        }

        /// <summary>
        /// Must be given the page whose Resources hold the step keys. The whole update runs on the
        /// main thread because it replaces bound collections and page resources, and any exception
        /// is caught and discarded, leaving whatever was already assigned.
        /// </summary>
        public async Task Refresh(ContentPage contentPage)
        {
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                try
                {

                    var StudyBlocks = await DataStore.GetStudyBlocksAsync();
                    var DefaultStudyBlock = await DataStore.GetDefaultStudyBlock();


                    // Replaced as a whole collection through the Subjects setter rather than
                    // refilled item by item.
                    Subjects = new ObservableCollection<Subject>(await DataStore.GetSubjectsAsync());


                    // A subject counts as prioritised when its Priority is above zero; only
                    // whether one exists matters here.
                    Subject prioritisedSubject = Subjects.Where(x => x.Priority > 0).FirstOrDefault();


                    // First pass at the final step from study-block state alone; the subject
                    // checks below may overwrite it.
                    if (DefaultStudyBlock == null)
                    {
                        contentPage.Resources["Step1FinalStep"] = Application.Current.Resources["StepDisabled"];
                    }
                    else if (StudyBlocks.Count == 0)
                    {
                        contentPage.Resources["Step1FinalStep"] = Application.Current.Resources["StepIncomplete"];
                    }
                    else
                    {
                        contentPage.Resources["Step1FinalStep"] = Application.Current.Resources["StepComplete"];
                    }

                    // With no subjects the final step is forced to disabled whatever the blocks
                    // say, and editing is turned off.
                    if (Subjects.Count == 0)
                    {
                        HasNoSubjects = true;
                        EditEnabled = false;

                        contentPage.Resources["Step1MiddleStep"] = Application.Current.Resources["StepDisabled"];
                        contentPage.Resources["Step1FirstStep"] = Application.Current.Resources["StepIncomplete"];
                        contentPage.Resources["Step1FinalStep"] = Application.Current.Resources["StepDisabled"];
                    }
                    else
                    {

                        EditEnabled = true;
                        HasNoSubjects = false;
                        contentPage.Resources["Step1FirstStep"] = Application.Current.Resources["StepComplete"];

                        if (prioritisedSubject == null)
                        {
                            contentPage.Resources["Step1MiddleStep"] = Application.Current.Resources["StepIncomplete"];
                        }
                        else
                        {
                            // Overrides the disabled style set above: for example, two subjects,
                            // one with Priority 3, and no default block give first Complete,
                            // middle Complete and final Incomplete.
                            if (DefaultStudyBlock == null)
                            {
                                contentPage.Resources["Step1FinalStep"] = Application.Current.Resources["StepIncomplete"];
                            }
                            contentPage.Resources["Step1MiddleStep"] = Application.Current.Resources["StepComplete"];
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }); ;




        }
    }
}
