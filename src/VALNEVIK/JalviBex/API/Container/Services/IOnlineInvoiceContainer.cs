using System;

namespace VALNEVIK.JalviBex.API.Container.Services
{
    /// <summary>
    /// The invoice whose online link is asked for.
    /// </summary>
    public interface IOnlineInvoiceContainer
    {
        Guid InvoiceGuid { get; set; }
    }
}
