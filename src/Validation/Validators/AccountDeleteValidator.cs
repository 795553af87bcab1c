/*
 * Validates an account for deletion by running only the object-level operations bound by
 * AccountDeleteValidationBinder. No extra aggregate-level checks are added. It shares its
 * structure with the regular account validator, differing only in the binder it supplies.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
	public class AccountDeleteValidator : AggregateValidator<IAccount>
	{
		/// <summary>
		/// A new binder instance is returned on every access.
		/// </summary>
		protected override IObjectBinder<IAccount> DefaultBinder
		{
			get { return new AccountDeleteValidationBinder(); }
		}

		/// <summary>
		/// Aggregate validation here is just the object validation operations, copied into a list.
		/// </summary>
		protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, IAccount aggregate)
		{
			return BindObjectValidationOperations(scopedDictionary, aggregate).ToList();
		}
	}
}
