/*
 * Base for rules that check whether a nullable id refers to an existing entity. A subclass passes
 * a lookup delegate that maps the context and id to a projection. Evaluate passes when the id is
 * null or when that lookup returns a projection. JobExistsRule supplies a GetJobById lookup as its
 * delegate.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;
using System;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public abstract class EntityExistsRule<TProjection> : PropertyRule<int?>
        where TProjection : class, IProjection
    {
        #region Fields

        private readonly ScopedValues _scopedValue;
        /// <summary>
        /// Run once for each non-null id. A null projection from this delegate is the only way the
        /// rule fails.
        /// </summary>
        private readonly Func<IScopedDictionary, int?, TProjection> _evaluateFunc;

        #endregion

        #region Constructors

        protected EntityExistsRule(ScopedValues scopedValue, Func<IScopedDictionary, int?, TProjection> evaluateFunc)
        {
            _scopedValue = scopedValue;
            _evaluateFunc = evaluateFunc;
        }
        #endregion

        #region Properties

        #region overrides

        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.EntityIdMustExist;
            }
        }

        #endregion
        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, int? entityId)
        {
            // A null id passes, so this rule judges only ids that are present.
            if (!entityId.HasValue)
            {
                return true;
            }

            // The id is passed still nullable, but at this point it always has a value.
            var projection = _evaluateFunc(context, entityId);

            return (projection != null);
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
