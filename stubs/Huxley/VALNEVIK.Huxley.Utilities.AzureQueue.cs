// Stand-in for the platform's Azure Service Bus queue provider (VALNEVIK.Huxley.Utilities.AzureQueue): a broker
// can't be had here, so the messages are held in this process, one queue per connection string and queue name.
using System.Collections.Concurrent;

namespace VALNEVIK.Huxley.Utilities.AzureQueue
{
    public interface ICloudQueueProvider
    {
        void EnqueueMessage(string message);
    }

    public class ServiceBusQueueProvider : ICloudQueueProvider
    {
        private static readonly ConcurrentDictionary<string, ConcurrentQueue<string>> Queues = new ConcurrentDictionary<string, ConcurrentQueue<string>>();

        private readonly ConcurrentQueue<string> _queue;

        public ServiceBusQueueProvider(string queueName, string connectionString)
        {
            _queue = Queues.GetOrAdd(connectionString + "|" + queueName, _ => new ConcurrentQueue<string>());
        }

        public void EnqueueMessage(string message) => _queue.Enqueue(message);

        /// <summary>Takes the oldest message off the queue; null when it is empty.</summary>
        public string DequeueMessage() => _queue.TryDequeue(out var message) ? message : null;
    }
}
