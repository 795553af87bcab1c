/*
 * Compares two enum values with Equals and passes when the outcome matches Expect, so setting
 * Expect to false turns the rule into a not-equal check.
 */
using System;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
	public class EnumCompareRule : PropertyRule<Enum, Enum>
	{
		/// <summary>
		/// Unless it is set, this is false, so only unequal values pass.
		/// </summary>
		protected bool Expect { get; set; }

		public override bool Evaluate(IScopedDictionary context, Enum target, Enum expect)
		{
			var result = target.Equals(expect);
            return Expect == result;
		}

		public override ValidationCodes DefaultFailureCode { get; } = ValidationCodes.Generic;
	}
}
