// The device side shared by the stand-ins: the data folder that stands for the phone's storage,
// and where the stand-ins say what the device did (a browser opened, a sound played).
using System;
using System.IO;

namespace StandIns
{
    public static class DeviceData
    {
        static string folder;

        public static string Folder
        {
            get => folder ?? (Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StudyPlanner"));
            set
            {
                folder = value;
                Directory.CreateDirectory(value);
            }
        }

        public static Action<string> Print { get; set; } = Console.WriteLine;
    }
}
