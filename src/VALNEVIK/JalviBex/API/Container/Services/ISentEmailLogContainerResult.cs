using System.Collections.Generic;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.API.Container.Services
{
    /// <summary>
    /// The e-mails the mail service sent in the period asked for.
    /// </summary>
    public interface ISentEmailLogContainerResult
    {
        IList<ISentEmailLogProjection> SentEmailLogProjections { get; set; }
    }
}
