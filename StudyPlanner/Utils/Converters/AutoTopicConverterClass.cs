using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace StudyPlanner.Utils.Converters
{
    /// <summary>
    /// Converts as a Xamarin property converter
    /// This class finds the corresponding topics for a specific paper with its given level, and returns them as an array
    /// </summary>
    public class AutoTopicConverterClass : IValueConverter
    {
        /// <summary>
        /// Gathers selected and additional presets
        /// Combines them into single array and equates to corresponding paper
        /// </summary>
        /// <param name="value">Exam object</param>
        /// <param name="targetType">IValueConverter type</param>
        /// <param name="parameter">Additional passed parameter</param>
        /// <param name="culture">Current culture</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a Subject; the cast throws for any other type.
            var currentValue = (Models.Subject)value;

            string level = currentValue.Level;
            string subjectName = currentValue.Name;

            // A subject's own additional topics are kept; one without any gets the shared
            // Additional maths presets, and the subject itself is not changed.
            string[] addtionalPresets = currentValue.AdditionalTopics ?? Utils.Helpers.TopicPresetHelper.Current.MathsPresets["Additional"];
            string[] selectedPresets = currentValue.SelectedTopics;
            // The result holds selected topics first, then additional ones; with 3 selected and 2
            // additional it has 5 entries.
            var combinedPresets = new string[selectedPresets.Length + addtionalPresets.Length];

            // Copy order fixes the layout: selected from index 0, additional from index
            // selectedPresets.Length, so nothing overlaps.
            selectedPresets.CopyTo(combinedPresets, 0);
            addtionalPresets.CopyTo(combinedPresets, selectedPresets.Length);

            // A new PresetSubject pairs the subject name and level with the combined list, leaving
            // the Subject otherwise unchanged.
            return new Models.PresetSubject(subjectName, level, combinedPresets);
        }

        /// <summary>
        /// Converting back is not supported
        /// </summary>
        /// <param name="value">Converted value</param>
        /// <param name="targetType">IValueConverter type</param>
        /// <param name="parameter">Additional passed parameter</param>
        /// <param name="culture">Current culture</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; writing back through this converter throws.
            throw new NotSupportedException();
        }
    }
}
