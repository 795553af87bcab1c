/*
 * Converts Popeye sent-email records into sent-email log projections. Map sends each record
 * through MapPopoyeToArLogProjection, which copies the date, subject, recipients and view link,
 * reads document metadata when present, and builds delivery entries with GetDeliveryStatuses.
 */
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Entities.Notification;
using VALNEVIK.Huxley.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Popeye.SDK.Contracts;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.Popeye
{
    public class PopeyeSentEmailLogResponseMapper
    {
        public IList<ISentEmailLogProjection> Map(IEnumerable<RequestDetails> sentEmailLogsRequest)
        {
            // A null sequence throws from Select; an empty one yields an empty list.
            return sentEmailLogsRequest.Select(MapPopoyeToArLogProjection).ToList();
        }

        internal ISentEmailLogProjection MapPopoyeToArLogProjection(RequestDetails sentEmailLogsRequest)
        {
            var sentEmail = JalviBexDynamicType<ISentEmailLogProjection>.NewInstance();

            sentEmail.DeliverDate = sentEmailLogsRequest.SentDate;
            sentEmail.Subject = sentEmailLogsRequest.Request.Subject;


            var recipients =
                sentEmailLogsRequest.Request.To.Select(to => new Recipient { Name = to.Name, Email = to.Email });
            sentEmail.Recipients = recipients.ToList();

            sentEmail.ViewUrl = sentEmailLogsRequest.ViewUri;
            // Drill-down is switched off for every mapped entry.
            sentEmail.IsDrillDownEnable = false;

            if (sentEmailLogsRequest.Request.MetaData.Document != null)
            {
                // A document id that is not a GUID leaves Uid unset.
                if (Guid.TryParse(sentEmailLogsRequest.Request.MetaData.Document.DocumentUid, out var outGuid))
                {
                    sentEmail.Uid = outGuid;
                }

                // Matches the document type by its text through Enum.TryParse, which is
                // case-sensitive here and also accepts numeric strings; anything else becomes
                // Unknown.
                if (!Enum.TryParse(sentEmailLogsRequest.Request.MetaData.Document.DocumentType.ToString(), out EmailResourceType emailType))
                {
                    emailType = EmailResourceType.Unknown;
                }
                sentEmail.EmailType = emailType;
                sentEmail.EventIdentifier = sentEmailLogsRequest.Request.MetaData.Document.DocumentNumber;
            }

            sentEmail.DeliveryInfos = GetDeliveryStatuses(sentEmailLogsRequest.Destinations);

            return sentEmail;

        }

        internal List<EmailDeliveryInfo> GetDeliveryStatuses(Destination[] destinations)
        {
            var statuses = new List<EmailDeliveryInfo>();

            // Null or empty destinations give an empty list. Entries without an email are skipped
            // and a missing status becomes an empty string, so two destinations where one lacks an
            // email yield one entry.
            if (destinations != null && destinations.Any())
            {
                destinations.Where(c => !string.IsNullOrEmpty(c.Email)).ForEach(c =>
                {
                    statuses.Add(new EmailDeliveryInfo
                    {
                        Status = c.DeliveryStatus ?? string.Empty,
                        Email = c.Email
                    });
                });
            }

            return statuses;
        }
    }
}
