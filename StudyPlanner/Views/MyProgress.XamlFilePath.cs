namespace StudyPlanner.Views
{
    /// <summary>
    /// MyProgress
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views/MyProgress.xaml")]
    public partial class MyProgress : global::Xamarin.Forms.ContentPage
    {
    }
}
