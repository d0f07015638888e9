using System.Threading.Tasks;

namespace StudyPlanner.Utils
{
    /// <summary>
    /// Tracks one delay per instance, so each debounced action needs its own handler.
    /// </summary>
    public class DebounceHandler
    {
        Task debounce;


        /// <summary>
        /// A util which allows a method to determine if it has been recently called.
        /// </summary>
        /// <param name="time">The time of which the debounce is active</param>
        /// <returns>bool</returns>
        public bool Debounce(int time = 1000)
        {
            // If debounce is running need to return true for debounce
            if (debounce != null && !debounce.IsCompleted)
            {
                //reset the debounce again
                debounce = Task.Delay(time);
                // Each call during the active window restarts the delay, so steady repeated taps
                // keep returning true until a full quiet period passes.
                return true;
            }

            // Start the debounce again to reset the time
            debounce = Task.Delay(time);

            // else return false for  debounce
            return false;
        }
    }
}
