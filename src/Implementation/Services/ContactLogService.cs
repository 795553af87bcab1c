/*
 * Creates and inserts contact log records through the generic business object service, and adds a
 * factory that ties a new log to a card.
 */
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Core;
using System;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class ContactLogService : BusinessObjectService<IContactLog>, IContactLogService
    {
        /// <summary>
        /// Unlike the inherited GetNewItem&lt;T&gt;, this does not set IsNew.
        /// </summary>
        public IContactLog GetNewItem(Tree<IBusinessOperation> context, Int32 cardId)
        {
            var contactLog = JalviBexDynamicType<IContactLog>.NewInstance();
            contactLog.CardId = cardId;
            return contactLog;
        }

        protected override void OnInsertItem(Tree<IBusinessOperation> context, IContactLog accountingEvent)
        {
        }
    }
}
