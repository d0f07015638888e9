using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace StudyPlanner.Utils
{
    /// <summary>
    /// The exam board's meta file: a version such as 77.55.0, read over HTTP from the address kept
    /// under Constants.META_FILE_URL.
    /// </summary>
    public class ELNORIOMetaFile
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        /// <summary>
        /// The version's numbers, or null when the file can't be read or holds no version.
        /// </summary>
        public async Task<int[]> getRemoteVersion()
        {
            try
            {
                string text = await client.GetStringAsync(Preferences.Get(Constants.META_FILE_URL, Constants.MetaFileUrl));
                return text.Trim().Split('.').Select(int.Parse).ToArray();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
