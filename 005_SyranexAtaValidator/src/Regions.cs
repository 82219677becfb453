namespace Syranex.Ata.Validator
{
    /// <summary>
    /// Region names shared by the shell and the views placed into it.
    /// </summary>
    public static class Regions
    {
        // Name of the region in which the main window content will be placed
        public const string MainContent = "MainContent";
    }
}
