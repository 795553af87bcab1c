/*
 * Posts string messages, each tagged with a Guid id, to a named queue.
 */
using System;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public interface ICloudStorageQueue
    {
        void EnqueueMessage(Guid messageId, string message);
        string QueueName { get; }
    }
}
