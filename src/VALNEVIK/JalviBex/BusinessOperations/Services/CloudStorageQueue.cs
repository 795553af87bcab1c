/*
 * Passes text messages through Azure Storage by keeping each message body in a blob and queuing
 * only a small JSON reference to it. EnqueueMessage uploads the text to a blob named after the
 * message id, then queues a serialized QueueMessage carrying that id. DequeueMessage reads the
 * next queue entry, downloads the matching blob, then deletes the entry. Both sides use a queue
 * and a blob container that share QueueName, and SetupQueue creates them on demand from the stored
 * connection string.
 */
using System;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage.Queue;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using Newtonsoft.Json;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using LogLevel = VALNEVIK.Huxley.VersionIndependent.Utilities.Logging.LogLevel;

namespace VALNEVIK.JalviBex.BusinessOperations.Services
{
  public class CloudStorageQueue : ICloudStorageQueue
  {
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Connection string that SetupQueue parses each time it runs.
    /// </summary>
    private string StorageCredentialsStr { get; set; }
    
    private CloudQueue _cloudQueue;

    public string QueueName { get; private set; }

    #region Constructors

    public CloudStorageQueue(string queueName,string storageCredentials)
    {
      QueueName = queueName;    
      StorageCredentialsStr = storageCredentials;
    }

    #endregion

    /// <summary>
    /// Enqueues the message.
    /// </summary>
    /// <param name="messageId">The message id.</param>
    /// <param name="message">The message.</param>
    public void EnqueueMessage(Guid messageId, string message)
    {
      // Setup runs on every enqueue, parsing the account again and checking the queue and
      // container each time.
      SetupQueue();

      try
      {
        QueueMessage msg = new QueueMessage
        {
          Id = messageId
        };

        // The blob is written before the queue entry, so a reader in this flow never finds a
        // reference whose body is missing.
        _cloudBlobContainer.GetBlockBlobReference(messageId.ToString()).UploadText(message);
        Logger.Log(LogLevel.Debug, $"Email message has been uploaded into the blob - messageId: {messageId}, request: {message}");

        _cloudQueue.AddMessage(new CloudQueueMessage(JsonConvert.SerializeObject(msg)));
        Logger.Log(LogLevel.Debug, $"Email message has been added into the queue - messageId: {messageId}");
      }
      catch (Exception ex)
      {
        // A failure in either step is logged and rethrown under the generic queue exception code,
        // with the original kept as the inner exception.
        Logger.ErrorException("EnqueueRequest", ex);
        throw new HuxleyLiveServicesException(ExceptionCodes.CloudStorageQueueGenericException, "Cannot add message to queue: " + QueueName, ex);
      }
    }

    private CloudBlobContainer _cloudBlobContainer;

    /// <summary>
    /// Sets up the queue and container if no enqueue has done so yet. The message is deleted from
    /// the queue once its text has been read.
    /// </summary>
    public string DequeueMessage()
    {      
      // Once both handles exist, setup is skipped, unlike in enqueue.
      if (_cloudQueue == null || _cloudBlobContainer == null)
        SetupQueue();

      var queue = _cloudQueue.GetMessage();
      // An empty queue returns null instead of throwing.
      if (queue == null)
        return null;

      var queueMessage = JsonConvert.DeserializeObject<QueueMessage>(queue.AsString);
      var text = _cloudBlobContainer.GetBlockBlobReference(queueMessage.Id.ToString()).DownloadText();
      // The entry is deleted only after the blob text is downloaded, so if the download fails the
      // entry reappears after its visibility timeout; the blob itself is not deleted.
      _cloudQueue.DeleteMessage(queue);
      return text;
    }

    private void SetupQueue()
    {
      CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageCredentialsStr);

      CloudQueueClient queueClient = storageAccount.CreateCloudQueueClient();
      _cloudQueue = queueClient.GetQueueReference(QueueName);

      try
      {
        _cloudQueue.CreateIfNotExists();
      }
      catch (Exception ex)
      {
        var message = $"Failed to create queue reference '{QueueName}' in cloud storage account '{storageAccount.ToString()}'.";
        
        Logger.ErrorException(message, ex);
        
        // This exception carries no inner exception, so the failure details are kept only in the
        // log.
        throw new HuxleyLiveServicesException(ExceptionCodes.CloudStorageQueueAccessException, "cannot access queue: " + QueueName);
      }
      
      var blobClient = storageAccount.CreateCloudBlobClient();
      // The container reuses QueueName, so that name must also be valid as a container name.
      _cloudBlobContainer = blobClient.GetContainerReference(QueueName);

      try
      {
        _cloudBlobContainer.CreateIfNotExists();
      }
      catch (Exception ex)
      {
        var message = $"Failed to create blob container '{QueueName}' in cloud storage account '{storageAccount.ToString()}'.";
        
        Logger.ErrorException(message, ex);
        
        throw new HuxleyLiveServicesException(ExceptionCodes.CloudStorageBlobAccessException, "cannot access blob: " + QueueName);
      }
    }
  }
}
