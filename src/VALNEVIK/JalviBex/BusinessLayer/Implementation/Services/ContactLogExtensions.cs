using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public static partial class ContactLogExtensions
    {
        /// <summary>
        /// Logs a contact with the event's card, noted with the given text, when the event has a
        /// card and the company preference chosen by <paramref name="autoLog"/> is on.
        /// </summary>
        public static void AddContactLog<T>(this T accountingEvent, Tree<IBusinessOperation> context, int? cardId,
            Func<ICompanyPreferencesProjection, bool> autoLog, Func<T, string> notes)
        {
            if (!cardId.HasValue || !autoLog(context.GetCompanyPreferences<ICompanyPreferencesProjection>()))
            {
                return;
            }

            var service = new ContactLogService();
            var contactLog = service.GetNewItem(context, cardId.Value);
            contactLog.IsNew = true;
            contactLog.Notes = notes(accountingEvent);
            service.InsertItem(context, contactLog);
        }
    }
}
