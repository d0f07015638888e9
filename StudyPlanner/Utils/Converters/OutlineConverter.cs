using System;
using System.Globalization;
using Xamarin.Forms;

namespace StudyPlanner.Utils.Converters
{
    /// <summary>
    /// Class used to convert our custom topic outline lists in the topic editor
    /// </summary>
    public class OutlineConverter : IValueConverter
    {
        /// <summary>
        /// Returns the string value of a topic outline if there are any OutlineID > 0
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // "as" gives null for a non-Topic value, and the next line then throws.
            var model = value as Models.Topic;
            // Returns the strings "1" or "0", not a bool; an OutlineID of zero or below gives "0".
            return model.OutlineID > 0 ? "1" : "0";
        }

        /// <summary>
        /// Converting back is not supported
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; writing back through this converter throws.
            throw new NotSupportedException();
        }
    }
}
