namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PayDirect
{
    /// <summary>
    ///     Enumeration for PayDirect online service request status code.
    /// </summary>
    public enum PayDirectOnlineServiceStatusCode
    {
        /// <summary>
        /// The values match the HTTP status codes 401 and 400.
        /// </summary>
        Unauthorized = 401,
        SerialNumberRequired = 400
    }
}
