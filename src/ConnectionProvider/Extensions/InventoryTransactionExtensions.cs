/*
 * Extension helpers for inventory transactions: one works out a total amount from unit amount and
 * quantity, and one tests for the CogsSystemAdjustment entry type.
 */
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace ConnectionProvider.Extensions
{
  public static class InventoryTransactionExtensions
  {
    public static decimal CalculateTotalAmount(this IInventoryTransaction instance)
    {
      // A quantity within double.Epsilon of zero counts as zero, and then the unit amount alone is
      // returned; e.g. UnitAmount 5 with Quantity 3 gives 15, and with Quantity 0 gives 5.
      return !(Math.Abs(instance.Quantity) < double.Epsilon)
        ? instance.UnitAmount*(decimal) instance.Quantity
        : instance.UnitAmount;
    }

    public static bool IsSystemCogsAdjustment(this IInventoryTransaction instance)
    {
      // The cast throws InvalidCastException if the instance does not also implement
      // ISAPIInventoryTransaction.
      return ((ISAPIInventoryTransaction) instance).EntryType == InventoryEntryType.CogsSystemAdjustment;
    }
  }
}
