/*
 * Distributes earnings across partner accounts according to a profit split's ordered allocations.
 * It edits CurrentBalance on the in-memory account list passed to the constructor. Apply picks the
 * split, either by date or the current one. Then it either spreads a given amount or moves the
 * whole balance of the system earnings account(s) to partners. Every balance change is repeated up
 * each account's parent chain. After a successful pass, matching partner accounts get their
 * earnings flags set. With DeleteNonPartnerAccounts, the list itself is shrunk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.CommonLedger
{
	public class ProfitSplitter<T> where T : class, IHaveProfitSplit
	{
		private readonly IScopedDictionary _context;
		private readonly IList<T> _accounts;
		private readonly ProfitSplitOptions _options;

		public ProfitSplitter(IScopedDictionary context, IList<T> accounts, ProfitSplitOptions options)
		{
			_context = context;
			_accounts = accounts;
			_options = options;
		}

		/// <summary>
		/// Returns false for an empty list, no matching split or a split with company type None.
		/// With an amount, that amount is spread over the current-earnings partners and no system
		/// account is touched. Without one, system account balances are transferred instead.
		/// </summary>
		public bool Apply(decimal? amount, DateTime? asOfDate = null)
		{
			if (_accounts == null || !_accounts.Any())
				return false;

			// Find the Profit Split that applies to "as at date"
			var profitSplit = asOfDate != null ? GetProfitSplit(asOfDate.Value) : _context.GetCurrentProfitSplit();

			if (profitSplit == null || profitSplit.CompanyType == ProfitSplitCompanyType.None)
				return false;

			var applied = amount != null ? ApplyProfitSplit(profitSplit, amount.Value) : ApplyProfitSplit(profitSplit);

			if (applied)
			{
				ApplyIsCurrentEarningsFlagToList(profitSplit);
				ApplyIsRetainedEarningsFlagToList(profitSplit);
			}

			return applied;
		}

		/// <summary>
		/// Returns the latest split, after sorting by fiscal year then last fiscal month, whose
		/// financial year contains the date. Failing that, it returns the latest one that started
		/// on or before the date, or null.
		/// </summary>
		public IProfitSplit GetProfitSplit(DateTime asOfDate)
		{
			var profitSplits = _context.GetProfitSplits().Values.OrderBy(a => a.FiscalYear).ThenBy(a => a.LastFiscalMonth).ToList();

			//Get financial year that contains as at date in its range (by first contain FY start month)
			var byContainsItRange = profitSplits.LastOrDefault(a => asOfDate.IsInFinancialYear(a.FiscalYear, a.LastFiscalMonth));

			//Get financial year that  forward as at date in its range (by first contain FY start month)
			return byContainsItRange ??
			       profitSplits.LastOrDefault(a => asOfDate >= a.FiscalYear.GetStartOfFinancialYear(a.LastFiscalMonth));
		}

		private bool ApplyProfitSplit(IProfitSplit profitSplit)
		{
			var defaultAccountSettings = _context.GetDefaultAccountSettings();

			// A default account setting with no AccountId throws rather than skipping the
			// transfer.
			var currentEarningsAcct = defaultAccountSettings[DefaultAccountSettingType.CurrentEarnings].AccountId;
			if (currentEarningsAcct == null)
				throw new HuxleyApplicationException(ExceptionCodes.DefaultAccountNotSet, "Current Earnings account is not set up");

			var result = ApplyDistribution(profitSplit, currentEarningsAcct.Value, false);

			// Retained earnings are moved only after the current-earnings pass succeeded, and only
			// when the options equal All exactly.
			if (result && _options == ProfitSplitOptions.All)
			{
				var retainedEarningsAcct = defaultAccountSettings[DefaultAccountSettingType.RetainedEarnings].AccountId;
				if (retainedEarningsAcct == null)
					throw new HuxleyApplicationException(ExceptionCodes.DefaultAccountNotSet, "Retained Earnings account is not set up");

				result = ApplyDistribution(profitSplit, retainedEarningsAcct.Value, true);
			}

			return result;
		}

		private bool ApplyDistribution(IProfitSplit profitSplit, int systemEarningsAcct, bool splitRetainedEarnings)
		{
			var psAllocations = profitSplit.ProfitSplitAllocations.OrderBy(x => x.LineNumber).ToList();

			var partnerAccountIds = splitRetainedEarnings ?
				psAllocations.Select(a => a.RetainedEarningsAccountRecordId).ToList() :
				psAllocations.Select(a => a.CurrentEarningsAccountRecordId).ToList();

			var systemAccount = _accounts.FirstOrDefault(x => x.AccountRecordId == systemEarningsAcct);
			// Only checks that at least one partner account is in the list. A single missing
			// partner account still throws later in ApplyProfitSplit.
			if (systemAccount == null || !_accounts.Any(a => partnerAccountIds.Contains(a.AccountRecordId)))
				return false;

			// The whole system balance is moved, and the line after the split subtracts it again,
			// leaving the system account at zero.
			var earningsToTransfer = systemAccount.CurrentBalance;

			ApplyProfitSplit(profitSplit, earningsToTransfer, splitRetainedEarnings);

			// Put current earnings back to zero
			AdjustAccountBalance(systemAccount, -earningsToTransfer);

			return true;
		}

		private bool ApplyProfitSplit(IProfitSplit profitSplit, decimal fullAmount, bool splitRetainedEarnings = false)
		{
			// Ordering by LineNumber fixes which allocation is last and so absorbs rounding
			// differences.
			var psAllocations = profitSplit.ProfitSplitAllocations.OrderBy(x => x.LineNumber).ToList();

			var remainingAmount = fullAmount;

			for (var i = 0; i < psAllocations.Count; i++)
			{
				var allocation = psAllocations[i];
				
				var allocationAcctId = splitRetainedEarnings
					? allocation.RetainedEarningsAccountRecordId
					: allocation.CurrentEarningsAccountRecordId;

				var account = _accounts.FirstOrDefault(x => x.AccountRecordId == allocationAcctId);
				if (account == null)
					throw new HuxleyApplicationException(ExceptionCodes.EntityNotFound, "Partner earnings account not found in the list");

				// Every line except the last gets a rounded share, and the last gets what remains.
				// For example, 100 split 33.333% / 33.333% / rest gives 33.33, 33.33 and 33.34.
				// Fixed values are used as given. If earlier lines exceed the full amount, the
				// last line receives a negative remainder.
				if (i < psAllocations.Count - 1)
				{
					//if not the lastest line, calculate its amount and adjust remaining amount
					var allocAmount = RoundingUtility.Round(
						allocation.AllocationType == ProfitSplitAllocationType.Percentage
							? (fullAmount * allocation.AllocationValue) / 100
							: allocation.AllocationValue,
						2);

					AdjustAccountBalance(account, allocAmount);
					remainingAmount -= allocAmount;
				}
				else
				{
					//if the lastest line, the rest amont will be apply
					AdjustAccountBalance(account, remainingAmount);
				}
			}

			// Removes every account not among this pass's partner accounts from the shared list.
			// The ToList copy avoids changing the list while enumerating it.
			if (_options.HasFlag(ProfitSplitOptions.DeleteNonPartnerAccounts))
			{
				var partnerAccountIds = splitRetainedEarnings
					? psAllocations.Select(a => a.RetainedEarningsAccountRecordId).ToList()
					: psAllocations.Select(a => a.CurrentEarningsAccountRecordId).ToList();

				// remove accounts that's not in partner accounts lists
				_accounts.Where(a => !partnerAccountIds.Contains(a.AccountRecordId)).
					ToList().ForEach(a => _accounts.Remove(a));
			}

			return true;
		}

		/// <summary>
		/// Adds the amount to the account and then, recursively, to each ancestor found in the
		/// list. A parent chain that loops back would never end.
		/// </summary>
		private void AdjustAccountBalance(T account, decimal amount)
		{
			account.CurrentBalance += amount;

			var psAllocationAccount = _accounts.FirstOrDefault(x => x.AccountRecordId == account.ParentAccountRecordId);
			if (psAllocationAccount != null)
				AdjustAccountBalance(psAllocationAccount, amount);
		}

		/// <summary>
		/// Partner accounts that are not in the list are skipped silently.
		/// </summary>
		private void ApplyIsCurrentEarningsFlagToList(IProfitSplit profitSplit)
		{
			// Mark system account as Current Earnings
			var psAcctIds = profitSplit.ProfitSplitAllocations.Select(a => a.CurrentEarningsAccountRecordId);

			foreach (var psAcctId in psAcctIds)
			{
				var account = _accounts.FirstOrDefault(a => a.AccountRecordId == psAcctId);
				if (account != null)
					account.IsCurrentEarnings = true;
			}
		}

		/// <summary>
		/// Same as the current-earnings flagging, but it uses each allocation's retained-earnings
		/// account.
		/// </summary>
		private void ApplyIsRetainedEarningsFlagToList(IProfitSplit profitSplit)
		{
			// Mark system account as Retained Earnings
			var psAcctIds = profitSplit.ProfitSplitAllocations.Select(a => a.RetainedEarningsAccountRecordId);

			foreach (var psAcctId in psAcctIds)
			{
				var account = _accounts.FirstOrDefault(a => a.AccountRecordId == psAcctId);
				if (account != null)
					account.IsRetainedEarnings = true;
			}
		}
	}
}
