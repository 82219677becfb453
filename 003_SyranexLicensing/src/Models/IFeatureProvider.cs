namespace Syranex.Licensing.Models
{
    /// <summary>
    /// A feature a license provides, such as a demo or a way to activate; it lets
    /// <see cref="LicenseManager"/> find a license by the provider type it implements.
    /// </summary>
    public interface IFeatureProvider
    {
    }
}
