/*
 * Looks up a company's send-email profile by default email sender id, using a query extension on
 * the operation context. It copies five fields into a fresh dynamic ICompanySendEmailProfile and
 * converts the send-email option to ContentDelivery.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.BusinessLayer.API.Services.BusinessObjectServices;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Entities.Notification;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.Dynamic;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.BusinessObjectServices
{
    public class CompanySendEmailProfileService :
        BusinessObjectService<ICompanySendEmailProfile>, ICompanySendEmailProfileService
    {
        public ICompanySendEmailProfile GetCompanySendEmailProfileByDefaultEmailSenderId(Tree<IBusinessOperation> context, int defaultEmailSenderId)
        {
            var csep = context.GetCompanySendEmailProfileByDefaultEmailSenderId(defaultEmailSenderId);

            // A new instance is built rather than returning the looked-up profile, so any member
            // not copied below keeps its default.
            var results = JalviBexDynamicType<ICompanySendEmailProfile>.NewInstance();
            results.FromName = csep.FromName;
            results.ReplyToEmail = csep.ReplyToEmail;
            results.Ccme = csep.CCMe;
            results.CctoEmail = csep.CctoEmail;
            // The cast is by numeric value, so the stored option must match the underlying value
            // of a ContentDelivery member.
            results.SendEmailOption = (ContentDelivery) csep.SendEmailOption;

            return results;
        }
    }
}
