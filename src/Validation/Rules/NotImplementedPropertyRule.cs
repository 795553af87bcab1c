/*
 * A property rule whose Evaluate always throws NotImplementedException with the message given at
 * construction. A rule set containing it fails with an exception when evaluated, instead of
 * returning a result.
 */
using System;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public class NotImplementedPropertyRule<T> : PropertyRule<T>
    {
        #region Fields

        /// <summary>
        /// May be null, because the constructor argument is optional and defaults to null.
        /// </summary>
        private readonly string _message;

        #endregion

        #region Constructors

        public NotImplementedPropertyRule(string message = null)
        {
            _message = message;
        }

        #endregion

        #region Properties

        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.Unknown;
            }
        }

        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, T value)
        {
            // Evaluate throws instead of returning false, so the Unknown failure code above is
            // only the declared default and is not produced by this method.
            throw new NotImplementedException(_message);
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
