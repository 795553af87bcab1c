using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// Defines the generic functions for managing an Accounting Event, and all 
	/// the associated top level line entities. Most of the accounting events in Live
	/// are financial events, however they also require the generation of audit log entries.
	/// 
	/// Currently the only non-financial event is JobTag.
	/// </summary>
	public interface IEventService<in TIEvent> : IBusinessObjectService<TIEvent>
         where TIEvent : class, IBusinessEventBase 
    {
        /// <summary>
        /// Helper method to determine if Event has already been banked or is a statement type.
        /// </summary>
        bool IsFinanciallyEditable(TIEvent accountingEvent);
        /// <summary>
        /// Mirrors IsFinanciallyEditable for deletion, working only from the event itself without a
        /// context lookup.
        /// </summary>
        bool IsFinanciallyDeletable(TIEvent accountingEvent);

		/// <summary>
		/// Works out editability using the context. isIncludedInBankDeposit may be null when the
		/// caller has not yet determined whether the event has been banked.
		/// </summary>
		bool EstablishIsFinanciallyEditable(Tree<IBusinessOperation> context, TIEvent accountingEvent,
			bool? isIncludedInBankDeposit);

		/// <summary>
		/// Works out deletability using the context, as the counterpart of
		/// EstablishIsFinanciallyEditable.
		/// </summary>
		bool EstablishIsFinanciallyDeletable(Tree<IBusinessOperation> context, TIEvent accountingEvent);
	}
}
