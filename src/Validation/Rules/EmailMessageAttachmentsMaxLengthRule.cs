/*
 * Limits the total size of an email's attachments to a byte count passed in as the rule's
 * argument.
 */
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class EmailMessageAttachmentsMaxLengthRule : ObjectRule<IEmailMessage, long>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.AttachmentsSizeExceeded;

        public override bool Evaluate(IScopedDictionary context, IEmailMessage email, long maxLengthInBytes)
        {
            if (email == null || email.Content == null) return true;

            // Entries with no attachment or no content are skipped; e.g. contents of 400 and 300
            // bytes plus a null attachment give 700.
            long filesLengthSummary = email.Content
                .Where(t => t.Attachment != null && t.Attachment.Content != null)
                .Sum(t => t.Attachment.Content.Length);

            // The limit is inclusive, so 1000 bytes against a 1000-byte maximum passes.
            return filesLengthSummary <= maxLengthInBytes;
        }
    }
}
