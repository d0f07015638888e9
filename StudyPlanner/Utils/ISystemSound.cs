/*
 * Contract with a single call that plays a system sound.
 */
namespace StudyPlanner.Utils
{
    public interface ISystemSound 
    {
        void PlaySystemSound();
    }
}
