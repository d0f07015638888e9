using System;
using System.Globalization;
using Xamarin.Forms;

namespace StudyPlanner.Utils.Converters
{
    public class AutoTopicConverter : IValueConverter
    {
        /// <summary>
        /// Gets the preset topics for a given paper
        /// </summary>
        /// <param name="value">Paper name</param>
        /// <param name="targetType">IValueConverter type</param>
        /// <param name="parameter">Additional passed parameter</param>
        /// <param name="culture">Current culture</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if the bound value is not a string.
            string currentValue = (string)value;

            // A new preset helper is built on every conversion, so nothing is cached between
            // calls.
            Utils.Helpers.TopicPresetHelper autoInitTopics = new Utils.Helpers.TopicPresetHelper();

            // Indexing the dictionary throws if the paper name has no entry, so the bound value
            // must be an existing key.
            return autoInitTopics.Paper[currentValue];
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
            // One-way only; a two-way binding that writes back would throw here.
            throw new NotSupportedException();
        }
    }
}
