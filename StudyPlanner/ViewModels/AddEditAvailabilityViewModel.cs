/*
 * Backs the availability editor by building a list of selectable study lengths and mapping each
 * weekday's chosen entry to and from the minutes stored on a StudyBlock. Every day property reads
 * both StudyDuration and StudyBlock, so the constructor must fill them first. Each getter finds
 * the list entry whose Minutes equal that day's stored length, and each setter writes the chosen
 * entry's minutes back to the block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;

namespace StudyPlanner.ViewModels
{
    class AddEditAvailabilityViewModel : BaseViewModel
    {
        private List<StudyDuration> studyDuration;
        private StudyBlock block;
        public List<StudyDuration> StudyDuration { get => studyDuration; set => SetProperty(ref studyDuration, value); }

        public StudyBlock StudyBlock { get => block; set => SetProperty(ref block, value); }



        /// <summary>
        /// Returns null when Monday's stored length matches no entry, for instance a length below
        /// the minimum filter. The other six day properties follow the same pattern.
        /// </summary>
        public StudyDuration SelectedStudyDurationMonday
        {
            get => StudyDuration.Where(x => x.Minutes == StudyBlock.MondayStudyLength).FirstOrDefault();
            set => StudyBlock.MondayStudyLength = value.Minutes;
        }

        public StudyDuration SelectedStudyDurationTuesday
        {
            get => StudyDuration.Where(x => x.Minutes == StudyBlock.TuesdayStudyLength).FirstOrDefault();
            set => StudyBlock.TuesdayStudyLength = value.Minutes;

        }

        public StudyDuration SelectedStudyDurationWednesday
        {
            get => StudyDuration.Where(x => x.Minutes == StudyBlock.WednesdayStudyLength).FirstOrDefault();
            set => StudyBlock.WednesdayStudyLength = value.Minutes;
        }

        public StudyDuration SelectedStudyDurationThursday
        {
            get => StudyDuration.Where(x => x.Minutes == StudyBlock.ThursdayStudyLength).FirstOrDefault();
            set => StudyBlock.ThursdayStudyLength = value.Minutes;
        }

        public StudyDuration SelectedStudyDurationFriday
        {
            get => StudyDuration.Where(x => x.Minutes == StudyBlock.FridayStudyLength).FirstOrDefault();
            set => StudyBlock.FridayStudyLength = value.Minutes;
        }

        public StudyDuration SelectedStudyDurationSaturaday
        {
            get => StudyDuration.Where(x => x.Minutes == StudyBlock.SaturdayStudyLength).FirstOrDefault();
            set => StudyBlock.SaturdayStudyLength = value.Minutes;
        }

        public StudyDuration SelectedStudyDurationSunday
        {
            get => StudyDuration.Where(x => x.Minutes == StudyBlock.SundayStudyLength).FirstOrDefault();
            set => StudyBlock.SundayStudyLength = value.Minutes;
        }

        public AddEditAvailabilityViewModel(StudyBlock studyBlock = null)
        {
            Title = "Add Availability";
            // With no block passed in, a new StudyBlock is edited, so the day properties have a
            // block to read.
            StudyBlock = studyBlock;
            if (StudyBlock == null)
            {
                StudyBlock = new StudyBlock();
            }
            StudyDuration = new List<StudyDuration>
            { new StudyDuration {Label = "None", Minutes = 0} };


            // Integer division counts the whole sessions that fit in the maximum; for example, a
            // 4-hour maximum with 25-minute sessions gives 240 / 25 = 9.
            int maxSessions = (Constants.MaxSelectableStudyHours *60) / Constants.SessionLengthMins;
            for(int i=1; i <= maxSessions; i++)
            {
                int mins = Constants.SessionLengthMins * i;
                // Multiples shorter than the minimum are left out, while the 0-minute "None" entry
                // stays first; a 90-minute option is labelled "01hr 30m".
                if (mins >= Constants.MinSelectableStudyMins)
                {
                    TimeSpan ts = TimeSpan.FromMinutes(mins);
                    string fmtMins = ts.ToString("hh'hr 'mm'm'");
                    StudyDuration.Add(new StudyDuration { Label = fmtMins, Minutes = mins });
                }
            }
        }
    }
}
