/*
 * Defines the rule base types: a non-generic root carrying a failure code, a severity, a cached
 * key and overridable execution hooks, plus generic variants that evaluate a value with zero, one
 * or two extra parameters. Only the single-value variant wraps evaluation in the hooks and records
 * the outcome in event arguments; the parameterized variants expose bare abstract evaluation
 * methods.
 */
using System;
using System.Linq;
using BrightSword.SwissKnife;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules
{
    public abstract class Rule
    {
        public abstract ValidationCodes DefaultFailureCode { get; }

        public virtual Severity Severity => Severity.Error;

        public string Key { get; private set; }
        /// <summary>
        /// The key is computed only once: the first call builds it from the type's printable name
        /// and the arguments joined by underscores, and later calls return that key whatever
        /// arguments they pass. For arguments 5 and "abc" the key is the printable name followed by
        /// "_5_abc".
        /// </summary>
        public virtual string SetKey(params object[] arguments) =>
            Key ?? (Key = $"{GetType().PrintableName()}_{string.Join("_", arguments.Select(a => a.Maybe(__ => __.ToString())))}");

        protected virtual void OnExecutingRule<T>(object sender, RuleEventArgs<T> e)
        {
        }

        protected virtual void OnExecutedRule<T>(object sender, RuleEventArgs<T> e)
        {
        }

        protected virtual void OnRuleExecutionException<T>(object sender, RuleExceptionEventArgs<T> e)
        {
        }

        public class RuleEventArgs<T> : EventArgs
        {
            public RuleEventArgs(Rule rule, IScopedDictionary context, T instance)
            {
                Rule = rule;
                Instance = instance;
                Context = context;
            }

            /// <summary>
            /// Stays null until Evaluate returns, so OnExecutedRule sees null when evaluation
            /// threw.
            /// </summary>
            public bool? Result { get; internal set; }
            public Rule Rule { get; private set; }
            public T Instance { get; private set; }
            public IScopedDictionary Context { get; private set; }
        }

        public class RuleExceptionEventArgs<T> : RuleEventArgs<T>
        {
            public RuleExceptionEventArgs(Rule rule, IScopedDictionary context,
                T instance, Exception exception) :
                base(rule, context, instance)
            {
                Exception = exception;
            }

            public Exception Exception { get; private set; }
        }
    }

    public abstract class Rule<T> : Rule
    {
        public abstract bool Evaluate(IScopedDictionary context, T value);

        public bool GetEvaluationFunction(IScopedDictionary context, T value)
        {
            var ruleEvent = new RuleEventArgs<T>(this, context, value);
            try
            {
                OnExecutingRule(this, ruleEvent);
                // Stores the outcome in the event arguments first so the hooks can read it, then
                // returns that same value.
                return (bool)(ruleEvent.Result = Evaluate(context, value));
            }

            catch (Exception ex)
            {
                var exceptionEvent = new RuleExceptionEventArgs<T>(this, context, value, ex);
                OnRuleExecutionException(this, exceptionEvent);
                // Rethrows with the original stack after the exception hook has run; the finally
                // block still calls OnExecutedRule.
                throw;
            }

            finally
            {
                OnExecutedRule(this, ruleEvent);
            }
        }
    }

    public abstract class Rule<T, TParameter1> : Rule
    {
        public abstract bool Evaluate(IScopedDictionary context, T value, TParameter1 parameter1);
    }

    public abstract class Rule<T, TParameter1, TParameter2> : Rule
    {
        public abstract bool EvaluationFunction(IScopedDictionary context, T value, TParameter1 parameter1,
            TParameter2 parameter2);
    }
}
