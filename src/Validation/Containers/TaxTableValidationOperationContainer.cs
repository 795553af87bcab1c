/*
 * Validates pay-run parameters by running TaxTableValueCompareRule against the IsTaxTableValid
 * flag.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
	public class TaxTableValidationOperationContainer : ValidationOperationContainer<IPayRunParameters>
	{
		public override System.Collections.Generic.IEnumerable<IValidationOperation<IPayRunParameters>> ValidationOperations
		{
			get
			{
				// A new one-element array is returned on each read. It holds the single rule,
				// which reads IsTaxTableValid as a bool.
				return new IValidationOperation<IPayRunParameters>[]
				{
					MakeObjectRule<bool>(new TaxTableValueCompareRule(), _ => _.IsTaxTableValid),
				};
			}
		}
	}
}
