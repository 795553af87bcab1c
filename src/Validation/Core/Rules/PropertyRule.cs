/*
 * Property-level rule bases for zero, one or two parameters, each adding nothing to the matching
 * Rule variant.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules
{
    public abstract class PropertyRule<TProperty> : Rule<TProperty>
    {
    }

    public abstract class PropertyRule<TProperty, TParameter1> : Rule<TProperty, TParameter1>
    {
    }

    public abstract class PropertyRule<TProperty, TParameter1, TParameter2> : Rule<TProperty, TParameter1, TParameter2>
    {
    }
}
