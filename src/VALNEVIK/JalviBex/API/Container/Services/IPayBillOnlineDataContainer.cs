namespace VALNEVIK.JalviBex.API.Container.Services
{
    /// <summary>
    /// The sent invoice document whose pay-online data is asked for.
    /// </summary>
    public interface IPayBillOnlineDataContainer
    {
        string DocumentId { get; set; }
    }
}
