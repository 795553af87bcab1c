namespace VALNEVIK.JalviBex.BusinessLayer
{
    /// <summary>
    /// This layer's texts.
    /// </summary>
    internal static class Languages
    {
        /// <summary>The bank statement text of a pay when none is given: {0} is the payment date.</summary>
        internal static string EmployeePaymentEventService_StatementDateText => "Pay {0}";
    }
}
