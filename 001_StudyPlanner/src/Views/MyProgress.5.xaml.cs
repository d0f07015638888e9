namespace StudyPlanner.Views
{
    /// <summary>
    /// MyProgress
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views/MyProgress.xaml")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class MyProgress : global::Xamarin.Forms.ContentPage
    {
    }
}
