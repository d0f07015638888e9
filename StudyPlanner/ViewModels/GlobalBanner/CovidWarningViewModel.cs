/*
 * Shows or hides a banner by comparing a version fetched through ELNORIOMetaFile against a fixed
 * list of two-number pairs. init must be awaited after construction before IsEnabled means
 * anything, and it only ever turns the flag on, never back off.
 */
using StudyPlanner.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace StudyPlanner.ViewModels.GlobalBanner
{
    public class CovidWarningViewModel : BaseViewModel
    {
        private bool isEnabled = false;
        private ELNORIOMetaFile elnoRioMetaFile;

        public bool IsEnabled
        {
            get => isEnabled;
            set => SetProperty(ref isEnabled, value);
        }
        /// <summary>
        /// Each entry is matched on its first two elements against the fetched version.
        /// </summary>
        private List<int[]> covidVersions = new List<int[]>() { new int[]{ 77,55 },new int[] {33,17} };

        public CovidWarningViewModel()
        {
            elnoRioMetaFile = new ELNORIOMetaFile();
        }

        public async Task init()
        {
            int[] version = await elnoRioMetaFile.getRemoteVersion();
            if (version != null && version.Length != 0)
            {
                foreach (var item in covidVersions)
                {
                    if (version[0] == item[0] && version[1] == item[1])
                    {
                        IsEnabled = true;
                    }
                }
            }
        }

    }
}
