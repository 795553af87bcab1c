/*
 * Sends audit notification messages to a Service Bus queue whose name and connection string come
 * from configuration settings. A queue provider is built on every call through an injectable
 * factory. By default that factory constructs ServiceBusQueueProvider by reflection. Each enqueue
 * runs inside its own new serializable transaction scope.
 */
using System;
using System.Transactions;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Utilities.AuditHistoryNotifications;
using VALNEVIK.Huxley.Utilities.AzureQueue;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.AuditNotifications
{
    public class AuditNotificationQueueService : IAuditNotificationQueueService
    {
        private readonly IHuxleyConfigurationSettings _configurationSettings;
        private readonly Func<Type, string, string, ICloudQueueProvider> _queueProviderFactory;

        public AuditNotificationQueueService(IHuxleyConfigurationSettings configurationSettings,
            Func<Type, string, string, ICloudQueueProvider> queueProviderFactory = null)
        {
            _configurationSettings = configurationSettings;
            // A null factory falls back to the reflection-based one, so callers can supply their
            // own way of building the provider.
            _queueProviderFactory = queueProviderFactory ?? QueueProviderFactory;
        }

        private static ICloudQueueProvider QueueProviderFactory(Type type, string queueName, string connString)
        {
            // Calls the constructor taking (queue name, connection string). The as-cast yields
            // null if the created type does not implement ICloudQueueProvider.
            return Activator.CreateInstance(type, queueName, connString) as ICloudQueueProvider;
        }

        private ICloudQueueProvider GetCloudQueueProvider()
        {
            return _queueProviderFactory(
                typeof(ServiceBusQueueProvider),
                _configurationSettings.AuditNotificationServiceBusQueueName,
                _configurationSettings.AuditNotificationServiceBusQueueConnectionString);
        }

        public void EnqueueMessage(string message)
        {
            var transactionOptions = new TransactionOptions()
            {
                IsolationLevel = IsolationLevel.Serializable
            };

            // RequiresNew keeps the enqueue out of any ambient transaction the caller holds, so it
            // completes or rolls back on its own.
            using (var transaction = new TransactionScope(TransactionScopeOption.RequiresNew, transactionOptions))
            {
                GetCloudQueueProvider().EnqueueMessage(message);
                // Without Complete, disposing the scope rolls the transaction back.
                transaction.Complete();
            }
        }
    }
}
