/*
 * Queue payload holding only the id of the blob that stores the message text.
 */
using System;

namespace VALNEVIK.JalviBex.BusinessOperations
{
  public class QueueMessage
  {
    public Guid Id { get; set; }
  }
}
