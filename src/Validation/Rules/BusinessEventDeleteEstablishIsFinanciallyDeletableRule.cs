/*
 * Blocks deleting a business event that is still the original event of a business-event line
 * projection of its own line type. Evaluate maps the event's runtime interface to a
 * BusinessEventLineTypes value through GetBusinessEventLineType. It then reads the line
 * projections stored in the scoped context under ClearLinesProjectionCache. It fails when any
 * projection has that type and an OriginalEventId equal to the event's id, while new events, or
 * events whose id is new, pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Client;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Utilities.DTO;
using VALNEVIK.Huxley.API.Utilities.DTO.Events.BusinessEventBase;
using VALNEVIK.Huxley.API.Utilities.DTO.Request;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API.Services.Queries;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
	public class BusinessEventDeleteEstablishIsFinanciallyDeletableRule<TEntity> : ObjectRule<TEntity>
	{
        #region Overrides

        public override ValidationCodes DefaultFailureCode
	    {
	        get { return ValidationCodes.CannotDeleteBusinessEventReferencedByGeneralAccounting; }
	    }

        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, TEntity instance)
        {
            // The cast through object converts the unconstrained TEntity. An instance that does
            // not implement ISAPIBusinessEvent throws InvalidCastException.
            var businessEvent = (ISAPIBusinessEvent) (object) instance;
            var lineType = GetBusinessEventLineType(businessEvent);
	
            // The dictionary is keyed by Int32, and only its values are inspected below.
            var linesWithConnectedId = context.GetScopedValue<ScopedValues, IDictionary<Int32, IBusinessEventLineProjection>>(ScopedValues.ClearLinesProjectionCache, true, null, null);
            // Evaluated left to right, so the projection scan runs only when neither IsNew nor
            // Id.IsNew() is true. For example, a sale with id 7 fails when any value has Type
            // equal to Sale and OriginalEventId 7. A Purchase line with OriginalEventId 7 does not
            // block that sale.
            return businessEvent.IsNew || businessEvent.Id.IsNew() || !linesWithConnectedId.Any(line => line.Value.Type == (Int32) lineType && line.Value.OriginalEventId == businessEvent.Id);
        }

        /// <summary>
        /// Tests the interfaces in a fixed order and returns the first match, so an event that
        /// implements several gets the earliest one listed. Anything unmatched falls back to Spend.
        /// </summary>
        private BusinessEventLineTypes GetBusinessEventLineType(ISAPIBusinessEvent be)
        {
            var lineType = BusinessEventLineTypes.Spend;

            if (be is ISAPICashReceiptEvent)
            {
                lineType = BusinessEventLineTypes.CashReceipt;
            }
            else if (be is ISAPICashPaymentEvent)
            {
                lineType = BusinessEventLineTypes.CashPayment;
            }
            else if (be is ISAPISaleEvent)
            {
                lineType = BusinessEventLineTypes.Sale;
            }
            else if (be is ISAPIPurchaseEvent)
            {
                lineType = BusinessEventLineTypes.Purchase;
            }
            else if (be is ISAPIGeneralAccountingEvent)
            {
                lineType = BusinessEventLineTypes.GeneralAccounting;
            }
            else if (be is ISAPIBuildItemEvent)
            {
                lineType = BusinessEventLineTypes.BuildItem;
            }
            else if (be is ISAPIInventoryAdjustmentEvent)
            {
                lineType = BusinessEventLineTypes.InventoryAdjustment;
            }
            else if (be is ISAPIReceivePaymentEvent)
            {
                lineType = BusinessEventLineTypes.ReceivePayment;
            }
            else if (be is ISAPIPayRefundEvent)
            {
                lineType = BusinessEventLineTypes.PayRefundLine;
            }
            else if (be is ISAPIPayBillEvent)
            {
                lineType = BusinessEventLineTypes.PayBillLine;
            }
            else if (be is ISAPIReceiveRefundEvent)
            {
                lineType = BusinessEventLineTypes.ReceiveRefundLine;
            }
            else if (be is ISAPITransferMoneyEvent)
            {
                lineType = BusinessEventLineTypes.TransferMoneyLine;
            }

            return lineType;
        }

        #endregion
    }
}
