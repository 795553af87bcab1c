namespace VALNEVIK.JalviBex.API.Container.Services
{
    /// <summary>
    /// What the receiver of a bill is shown to pay it online.
    /// </summary>
    public interface IPayBillOnlineDataContainerResult
    {
        string Label { get; set; }
        string Url { get; set; }
        string MessageTitle { get; set; }
        string MessageContent { get; set; }
    }
}
