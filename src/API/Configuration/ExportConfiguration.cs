namespace VALNEVIK.JalviBex.BusinessLayer.API.Configuration
{
    /// <summary>
    /// Settings of a data export.
    /// </summary>
    public class ExportConfiguration
    {
    }
}
