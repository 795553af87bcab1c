namespace VALNEVIK.JalviBex.API.Container.Services
{
    /// <summary>
    /// The invoice's private online link.
    /// </summary>
    public interface IOnlineInvoiceContainerResult
    {
        string PrivateUrl { get; set; }
    }
}
