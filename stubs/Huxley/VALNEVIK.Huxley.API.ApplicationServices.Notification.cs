// Stand-in for the platform's outgoing message types (VALNEVIK.Huxley.API.ApplicationServices.Notification).
using System;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.ApplicationServices.Notification
{
    public interface IEmailMessage
    {
        string FromEmail { get; set; }
        string FromName { get; set; }
        string Subject { get; set; }
        IList<IEmailMessageTo> To { get; set; }
        IList<IEmailMessageContent> Content { get; set; }
    }

    public interface IEmailMessageTo
    {
        string ToEmail { get; set; }
        string ToName { get; set; }
    }

    /// <summary>One part of an e-mail's content; it may carry an attached file.</summary>
    public interface IEmailMessageContent
    {
        IEmailAttachment Attachment { get; set; }
    }

    public interface IEmailAttachment
    {
        byte[] Content { get; set; }
    }

    public interface ISmsMessage
    {
        string FromName { get; set; }
        IList<ISmsMessageTo> To { get; set; }
    }

    /// <summary>One recipient of an SMS and the text sent to them.</summary>
    public interface ISmsMessageTo
    {
        string ToName { get; set; }
        string ToPhoneNumber { get; set; }
        string Content { get; set; }
    }

    /// <summary>What a notification (an invoice, a summary reminder) is about.</summary>
    public interface INotificationDetails
    {
        Guid CustomerId { get; set; }
    }
}
