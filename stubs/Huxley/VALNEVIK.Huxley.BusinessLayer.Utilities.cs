// Stand-in for the platform's business-layer helpers (VALNEVIK.Huxley.BusinessLayer.Utilities).
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Utilities
{
    /// <summary>A plain money amount.</summary>
    public class AmountValue : IAmount
    {
        public AmountValue(decimal value)
        {
            Value = value;
        }

        public decimal Value { get; set; }

        /// <summary>Compares by value with another amount (a null amount comes first).</summary>
        public int CompareTo(object obj) => obj == null ? 1 : Value.CompareTo(((IAmount)obj).Value);
    }
}
