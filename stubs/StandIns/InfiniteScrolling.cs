// Stand-in for Xamarin.Forms.Extended.InfiniteScrolling; no registry here serves it.
using Xamarin.Forms;

namespace Xamarin.Forms.Extended
{
    /// <summary>
    /// Does nothing on scrolling, unlike the library, which loads more items.
    /// </summary>
    public class InfiniteScrollBehavior : Behavior<ListView>
    {
        public static readonly BindableProperty IsLoadingMoreProperty =
            BindableProperty.Create(nameof(IsLoadingMore), typeof(bool), typeof(InfiniteScrollBehavior), false);

        public bool IsLoadingMore
        {
            get => (bool)GetValue(IsLoadingMoreProperty);
            set => SetValue(IsLoadingMoreProperty, value);
        }
    }
}
