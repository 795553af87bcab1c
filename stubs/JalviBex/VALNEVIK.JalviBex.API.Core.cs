// Stand-in for the product's core API types (VALNEVIK.JalviBex.API.Core): the named properties an
// event carries beside its fields.
namespace VALNEVIK.JalviBex.API.Core
{
    /// <summary>The names of the properties a business event can carry.</summary>
    public enum EventPropertyKeys
    {
        CanApplySurcharge,
        CanApplyBPay,
    }

    /// <summary>The value of one property of a business event.</summary>
    public class PropertyObject
    {
        public PropertyObject(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
