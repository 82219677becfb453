// Stand-in for Prism's region navigation contracts (Prism is not served here): what a page view model
// implements to take part in navigation.
namespace Prism.Regions
{
    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);

        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    /// <summary>
    /// Names the page being navigated to.
    /// </summary>
    public class NavigationContext
    {
        public NavigationContext(string target)
        {
            Target = target;
        }

        public string Target { get; }
    }
}
