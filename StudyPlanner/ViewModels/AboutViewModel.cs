/*
 * Supplies the About page title and a command that opens a fixed web address in the device's
 * browser.
 */
using System;
using System.Windows.Input;

using Xamarin.Forms;

namespace StudyPlanner.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public AboutViewModel()
        {
            Title = "About";

            OpenWebCommand = new Command(() => Device.OpenUri(new Uri("https://xamarin.com/platform")));
        }

        public ICommand OpenWebCommand { get; }
    }
}
