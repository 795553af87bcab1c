// The inventory code calls CalculateTotalAmount and IsSystemCogsAdjustment on inventory transactions;
// their class (InventoryTransactionExtensions) is in ConnectionProvider.Extensions, which no file imports.
global using ConnectionProvider.Extensions;
