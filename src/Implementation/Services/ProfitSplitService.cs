/*
 * Keeps account flags in step with profit-split records as they are inserted, updated or deleted,
 * and copies the current split into a new fiscal year. The insert, update and delete hooks each
 * call ApplyProfitSplitOperations with the new record, the old record, or both. That method queues
 * child operations on the context tree. These operations disable posting on the current-earnings
 * accounts used by the new allocations and set the visibility of the default current-earnings
 * account. CreateProfitSplitForNewFinancialYearFromCurrent builds a copy of the current split and
 * passes it to InsertItem.
 */
using System;
using System.Data;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.CustomFields.Projections;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.CommonLedger.API;
using VALNEVIK.JalviBex.BusinessOperations.ProfitSplit;
using VALNEVIK.Huxley.API.Validation;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.JalviBex.Dynamic;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
  public class ProfitSplitService : BusinessObjectService<IProfitSplit>, IProfitSplitService
  {
    #region IProfitSplitService Members

    /// <summary>
    /// Stamps the new split with the current fiscal year and last fiscal month from the accounting
    /// properties, overwriting any values the caller set.
    /// </summary>
    protected override void OnInsertItem(Tree<IBusinessOperation> context, IProfitSplit profitSplit)
    {
      IAccountingPropertiesProjection accountingProperties = context.GetAccountingProperties();

      profitSplit.LastFiscalMonth = accountingProperties.LastFiscalMonth;
      profitSplit.FiscalYear = accountingProperties.CurrentFiscalYear;

      //remove allocations if index-chart
      if (profitSplit.CompanyType == ProfitSplitCompanyType.IndexChart)
        profitSplit.ProfitSplitAllocations.Clear();

      // No old record is passed, so only the disable-posting and hide steps can happen on insert.
      ApplyProfitSplitOperations(context, profitSplit, null);
    }

    protected override void OnDeleteItem(Tree<IBusinessOperation> context, IProfitSplit deletedItem)
    {
      // No new record is passed, so nothing is disabled. The default current-earnings account is
      // made visible if the deleted split referenced any current-earnings account, and the base
      // delete runs after these operations are queued.
      ApplyProfitSplitOperations(context, null, deletedItem);
      
      base.OnDeleteItem(context, deletedItem);
    }

    protected override void OnUpdateItem(Tree<IBusinessOperation> context, IProfitSplit updatedItem, IProfitSplit deletedItem)
    {
      //remove allocations if index-chart
      if (updatedItem.CompanyType == ProfitSplitCompanyType.IndexChart)
        updatedItem.ProfitSplitAllocations.Clear();
    
      // Both records are passed, so accounts still used by the updated split are excluded when
      // deciding whether to make the current-earnings account visible again.
      ApplyProfitSplitOperations(context, updatedItem, deletedItem);
    }
    
    private void ApplyProfitSplitOperations(Tree<IBusinessOperation> context, IProfitSplit insertedProfitSplit, IProfitSplit deletedProfitSplit)
    {
      // Starting from an empty array means that, with no inserted split, nothing is excluded from
      // the deleted split's accounts below.
      int[] updateAccountsToPostingDisabled = new int[0];

      if (insertedProfitSplit != null)
      {
        // Distinct ids give one posting operation per account even when several allocations share
        // it; e.g. allocations on accounts 7, 7 and 9 yield operations for 7 and 9 only.
        updateAccountsToPostingDisabled = insertedProfitSplit.ProfitSplitAllocations.Where(a => a.CurrentEarningsAccountRecordId.HasValue)
                                                                                     .Select(a => a.CurrentEarningsAccountRecordId.Value)
                                                                                     .Distinct()
                                                                                     .ToArray();

        foreach (int accountRecordId in updateAccountsToPostingDisabled)
        {
          context.AddChild(new AccountUpdateAccountPostingBusinessOperation(accountRecordId, true));
        }

        // The hide operation is queued once, and only when at least one account was disabled.
        if (updateAccountsToPostingDisabled.Any())
        {
          AddCurrentEarningVisibleOperation(context, false);
        }
      }

      if (deletedProfitSplit != null)
      {
        // Accounts still referenced by the inserted split are filtered out; e.g. if the old split
        // uses 7 and 9 and the new one uses 7, account 9 remains. A hide is then queued before a
        // show for the same default account.
        int[] accountToGetVisible = deletedProfitSplit.ProfitSplitAllocations.Where(a => a.CurrentEarningsAccountRecordId.HasValue)
                                                                              .Where(a => !updateAccountsToPostingDisabled.Contains(a.CurrentEarningsAccountRecordId.Value))
                                                                              .Select(a => a.CurrentEarningsAccountRecordId.Value)
                                                                              .Distinct()
                                                                              .ToArray();      
        if (accountToGetVisible.Any())
        {
          AddCurrentEarningVisibleOperation(context, true);
        }
      }
    }

    private static void AddCurrentEarningVisibleOperation(Tree<IBusinessOperation> context, bool isVisible)
    {
      // AccountId.Value throws InvalidOperationException if the CurrentEarnings setting has no
      // account id.
      var currentEarningsSetting = context.GetDefaultAccountSettingByType<IDefaultAccountSettingValidationProjection>(DefaultAccountSettingType.CurrentEarnings);

      context.AddChild(new AccountUpdateAccountVisibleBusinessOperation(currentEarningsSetting.AccountId.Value, isVisible));
    }

    /// <summary>
    /// Returns the same context it was given, with the insert added; when there is no current
    /// split, nothing is added.
    /// </summary>
    public Tree<IBusinessOperation> CreateProfitSplitForNewFinancialYearFromCurrent(Tree<IBusinessOperation> context, int year, int mth)
    {
      var currentProfitSplit = context.GetCurrentProfitSplit();

      if (currentProfitSplit != null)
      {
        // At the split level, only the company type and the given year and month are set; the
        // allocations are copied field by field below, each flagged IsNew.
        var newProfitSplit = JalviBexDynamicType<IProfitSplit>.NewInstance();
        ((dynamic)newProfitSplit).IsNew = true;
        newProfitSplit.CompanyType = currentProfitSplit.CompanyType;
        newProfitSplit.FiscalYear = year;
        newProfitSplit.LastFiscalMonth = mth;

        foreach (IProfitSplitAllocation profitSplitAllocation in currentProfitSplit.ProfitSplitAllocations)
        {
          IProfitSplitAllocation newAllocation = JalviBexDynamicType<IProfitSplitAllocation>.NewInstance();
          ((dynamic)newAllocation).IsNew = true;
          newAllocation.AllocationType = profitSplitAllocation.AllocationType;
          newAllocation.AllocationValue = profitSplitAllocation.AllocationValue;
          newAllocation.CurrentEarningsAccountRecordId = profitSplitAllocation.CurrentEarningsAccountRecordId;
          newAllocation.RetainedEarningsAccountRecordId = profitSplitAllocation.RetainedEarningsAccountRecordId;
          newAllocation.LineNumber = profitSplitAllocation.LineNumber;

          newProfitSplit.ProfitSplitAllocations.Add(newAllocation);
        }
        
        // The insert is queued on the same context tree that the method returns.
        InsertItem(context, newProfitSplit);
      }
      return context;
    }

    #endregion
  }
}
