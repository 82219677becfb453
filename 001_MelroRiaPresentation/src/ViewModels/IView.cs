namespace MelroRia.Presentation.ViewModels
{
    /// <summary>
    /// A view as its view model sees it.
    /// </summary>
    public interface IView
    {
        object DataContext { get; set; }
        bool IsLoaded { get; }
    }
}
