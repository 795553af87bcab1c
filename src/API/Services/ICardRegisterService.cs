using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.Utilities.Core;
using System;
using VALNEVIK.Huxley.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// Service used for maintaining the card's sales register.  The responsibility of this class is to 
	/// accumulate the historical monetary figures for each card id in our "card history" aggregate table. 
	/// Over time, this allows us to report on sales and purchases per account.  
	/// 
	/// Backup must retain these numbers in case of corruption, as we can use these numbers to reconstruct 
	/// the balances after in a recon, if required. 
	/// </summary>
	public interface ICardRegisterService
	{

		/// <summary>
		/// Accumulates one transaction into the card history register for the card. The transaction
		/// date decides which historical bucket receives the figures. The amount is given both with
		/// and without tax and freight, and both figures are stored.
		/// </summary>
		void AddToRegister(Tree<IBusinessOperation> context, int cardId, DateTime transactionDate, decimal transactionAmount, decimal transactionAmountWithoutTaxAndFreight);
	}
}
