/*
 * A fluent builder that turns one tax transaction component into balanced debit/credit journal
 * lines. The setters only store values in fields and return the builder, so they can be chained in
 * any order. Build must come last, and a component must be set before it runs. Build reads the
 * component's amount and picks a GetJournalLines overload by the component's runtime type. It can
 * also append the resulting lines to a journal transaction.
 */
using VALNEVIK.JalviBex.Dynamic;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer
{
    /// <summary>
    /// Builds the journal entries for the <see cref="ITaxTransactionComponent"/>.
    /// </summary>
    internal class TaxTransactionJournalBuilder
    {
        /// <summary>
        /// Defaults to true. Each GetJournalLines overload decides which account receives this side
        /// and which receives the opposite one.
        /// </summary>
        private bool _isCredit = true;
        private string _description;
        private int? _eventAccountId;
        private int? _lineAccountId;
        private ITaxTransactionComponent _taxTransactionComponent;

        /// <summary>
        /// Sets the <see cref="ITaxTransactionComponent"/> used to build the journal entries.
        /// </summary>
        public TaxTransactionJournalBuilder SetTaxTransactionComponent(ITaxTransactionComponent component)
        {
            _taxTransactionComponent = component;
            return this;
        }

        /// <summary>
        /// Sets the option to debit or credit the line amount.
        /// </summary>
        public TaxTransactionJournalBuilder SetIsCredit(bool isCredit)
        {
            _isCredit = isCredit;
            return this;
        }

        /// <summary>
        /// Sets the description of the journal lines.
        /// </summary>
        public TaxTransactionJournalBuilder SetDescription(string description)
        {
            _description = description;
            return this;
        }

        /// <summary>
        /// Sets the Account ID that associated with the Tax Event type.
        /// </summary>
        public TaxTransactionJournalBuilder SetEventAccountId(int? eventAccountId)
        {
            _eventAccountId = eventAccountId;
            return this;
        }

        /// <summary>
        /// Sets the Account ID that will be used for line account.
        /// </summary>
        public TaxTransactionJournalBuilder SetLineAccountId(int? lineAccountId)
        {
            _lineAccountId = lineAccountId;
            return this;
        }

        /// <summary>
        /// Builds the list of journal lines.
        /// </summary>
        /// <param name="journalTransaction">If provided, the list of journal lines will be added to the journal transaction.</param>
        public IList<IJournalLine> Build(IJournalTransaction journalTransaction = null)
        {
            // A negative amount swaps the sides, and the overloads then receive absolute amounts.
            // For example, an amount of -50 with _isCredit true gives drIsCredit false and lines
            // of 50.
            var drIsCredit = _taxTransactionComponent.Amount.Value >= 0 ? _isCredit : !_isCredit;

            // The dynamic cast makes overload resolution happen at runtime on the component's
            // actual type. A component matching none of the specific interfaces falls through to
            // the ITaxTransactionComponent overload and gets no lines. A zero amount produces no
            // lines, and an unset line account becomes 0.
            var journalLines = _taxTransactionComponent.Amount.Value == 0
                ? Enumerable.Empty<IJournalLine>()
                : (IEnumerable<IJournalLine>)GetJournalLines((dynamic)_taxTransactionComponent, drIsCredit, _description, _eventAccountId, _lineAccountId.GetValueOrDefault(), System.Math.Abs(_taxTransactionComponent.Amount.Value), System.Math.Abs(_taxTransactionComponent.AmountForeign));

            // ToList runs the lazy iterators once, so the returned list and the transaction hold
            // the same line instances.
            var result = journalLines.ToList();
            if (journalTransaction != null)
            {
                foreach (var journalLine in result)
                    journalTransaction.JournalLines.Add(journalLine);
            }

            return result;
        }

        /// <summary>
        /// Creates a fresh dynamic journal line and fills in only account, amount, foreign amount,
        /// side and description.
        /// </summary>
        private static IJournalLine GetNewJournalLine(int accountId, decimal amount, decimal amountForeign, bool isCredit, string description)
        {
            var jl = (JalviBexDynamicType<IJournalLine>.NewInstance());
            jl.AccountId = accountId;
            jl.Amount.Value = amount;
            jl.AmountForeign = amountForeign;
            jl.IsCredit = isCredit;
            jl.Description = description;
            return jl;
        }

        /// <summary>
        /// Post-event components always yield two lines. The component's account goes on the
        /// opposite side and the line account on the given side. eventAccountId is not used here.
        /// </summary>
        private IEnumerable<IJournalLine> GetJournalLines(IPostEventComponent component, bool isCredit, string description, int? eventAccountId, int lineAccountId, decimal amount, decimal amountForeign)
        {
            yield return GetNewJournalLine(component.AccountId, amount, amountForeign, !isCredit, description);
            yield return GetNewJournalLine(lineAccountId, amount, amountForeign, isCredit, description);
        }

        /// <summary>
        /// The line account goes on the given side. The event account goes on the opposite side
        /// only when one is set, so a missing event account leaves a single line.
        /// </summary>
        private IEnumerable<IJournalLine> GetJournalLines(IExpensedComponent component, bool isCredit, string description, int? eventAccountId, int lineAccountId, decimal amount, decimal amountForeign)
        {
            yield return GetNewJournalLine(lineAccountId, amount, amountForeign, isCredit, description);

            if (eventAccountId.HasValue)
                yield return GetNewJournalLine(eventAccountId.Value, amount, amountForeign, !isCredit, description);
        }

        /// <summary>
        /// The component's account goes on the opposite side and the event account, when set, on
        /// the given side.
        /// </summary>
        private IEnumerable<IJournalLine> GetJournalLines(IWithheldComponent component, bool isCredit, string description, int? eventAccountId, int lineAccountId, decimal amount, decimal amountForeign)
        {
            yield return GetNewJournalLine(component.AccountId, amount, amountForeign, !isCredit, description);

            if (eventAccountId.HasValue)
                yield return GetNewJournalLine(eventAccountId.Value, amount, amountForeign, isCredit, description);
        }

        /// <summary>
        /// The component's account goes on the given side and the event account, when set, on the
        /// opposite side.
        /// </summary>
        private IEnumerable<IJournalLine> GetJournalLines(IClaimableComponent component, bool isCredit, string description, int? eventAccountId, int lineAccountId, decimal amount, decimal amountForeign)
        {
            yield return GetNewJournalLine(component.AccountId, amount, amountForeign, isCredit, description);

            if (eventAccountId.HasValue)
                yield return GetNewJournalLine(eventAccountId.Value, amount, amountForeign, !isCredit, description);
        }

        /// <summary>
        /// Fallback for components that match no more specific overload. It yields nothing.
        /// </summary>
        private IEnumerable<IJournalLine> GetJournalLines(ITaxTransactionComponent component, bool isCredit, string description, int? eventAccountId, int lineAccountId, decimal amount, decimal amountForeign)
        {
            yield break;
        }

    }
}
