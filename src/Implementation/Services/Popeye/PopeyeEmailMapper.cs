using System;
using System.Linq;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.Huxley.ApplicationServices.Container.API;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Popeye.SDK;
using VALNEVIK.Popeye.SDK.Contracts;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.Popeye
{
	/// <summary>
	/// Converts a send-email business operation into a Popeye EmailRequest. The sender, recipients
	/// and subject are copied from the message. The company guid goes into the metadata, and the
	/// message body becomes the Text variable of the "generic" template. Attachments are added as
	/// base64 bodies when the message has content.
	/// </summary>
	public class PopeyeEmailMapper
	{
		public EmailRequest Map(SendEmailRequestBusinessOperation businessOperation)
		{
			// A null EmailContainer or EmailMessage throws NullReferenceException, and a null To
			// list throws ArgumentNullException from Select.
			var emailMessage = businessOperation.EmailContainer.EmailMessage;
			var emailRequest = new EmailRequest
			{
				Body = new EmailRequestBody<MessageMetaData, PopeyeTemplateVariables>
				{
					From = new PopeyeEmail
					{
						Email = emailMessage.FromEmail,
						Name = emailMessage.FromName
					},
					To = emailMessage.To.Select(t =>
						new PopeyeEmail
						{
							Name = t.ToName,
							Email = t.ToEmail
						}).ToArray(),
					MetaData = new MessageMetaData()
					{
						Company = new Company()
						{
							Uid = businessOperation.CompanyFileDataFileGuid.ToString(),
							Name = string.Empty
						},
						Document = new Document()
						{
						  	DocumentType = ResourceType.General,
						  	DocumentNumber = string.Empty
						}
					},
					Template = new PopeyeTemplate<PopeyeTemplateVariables>
					{
						Name = "generic",
						Variables = new PopeyeTemplateVariables
						{
							CompanyName = "VALNEVIK",
							Text = emailMessage.MessageBody
						}
					},
					Subject = emailMessage.Subject
				}
			};

		    // Null content leaves Attachments null rather than an empty array.
		    emailRequest.Attachments = emailMessage.Content == null ? null : GetAttachments(emailMessage);
            return emailRequest;
		}

        private static PopeyeAttachment[] GetAttachments(IEmailMessage emailMessage)
        {
            // Items with no Attachment are skipped. Mime is set only for PDF and is otherwise
            // null. A null Content byte array throws ArgumentNullException from
            // Convert.ToBase64String.
            return emailMessage.Content.Where(t => t.Attachment != null).Select(t =>
                new PopeyeAttachment
                {
                    FileName = t.Attachment.Name,
                    Mime =
                        t.Attachment.ContentType ==
                        VALNEVIK.Huxley.API.Entities.SendEmail.AttachmentContentType.PDF
                            ? "application/pdf"
                            : null,
                    Body = Convert.ToBase64String(t.Attachment.Content)
                }).ToArray();
        }



    }
}
