/*
 * Declares the validation rules for a superannuation fund as a fixed list of operations. Each
 * operation pairs a rule object with a selector for one fund member, and the length and pattern
 * checks also take a limit or a regular expression. Description, membership number, phone number
 * and website get generic string checks. Fund type, ABN, electronic service address, BSB and bank
 * account number go through fund-specific rule classes. The getter returns a new array on each
 * read.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
	/// <summary>
	/// Marked internal, so it can only be used within its own assembly, and it declares no fields.
	/// </summary>
	internal class SuperannuationFundValidationOperationContainer
		: ValidationOperationContainer<ISuperannuationFund>
	{
		public override IEnumerable<IValidationOperation<ISuperannuationFund>> ValidationOperations
		{
			get
			{
				// Description must be 1 to 76 characters with no space at either end. The phone
				// number may be at most 13 characters of digits and spaces only: "12 345 678"
				// passes both checks, "+12345" fails the pattern, and an empty string matches
				// because the pattern uses *.
				return new IValidationOperation<ISuperannuationFund>[]
				{
					// ------------------------------------------------------------------------
					// SUPERANNUATION FUND validation rules
					// ------------------------------------------------------------------------
					MakePropertyRule<string>(new StringRequiredRule(), _ => _.Description),
					MakePropertyRule<string, int>(new StringMinLengthRule(), _ => _.Description, 1),
					MakePropertyRule<string, int>(new StringMaxLengthRule(), _ => _.Description, 76),
					MakePropertyRule<string>(new StringNoLeadingSpacesRule(), _ => _.Description),
					MakePropertyRule<string>(new StringNoTrailingSpacesRule(), _ => _.Description),
					MakePropertyRule<string, int>(new StringMaxLengthRule(), _ => _.EmployerMembershipNumber, 30),
					MakePropertyRule<string, int>(new StringMaxLengthRule(), _ => _.ContactPhoneNumber, 13),
					MakePropertyRule<string, string>(new RegularExpressionMatchRule(), _ => _.ContactPhoneNumber, @"^[0-9 ]*$"),
					MakePropertyRule<string, int>(new StringMaxLengthRule(), _ => _.Website, 255),
					MakeObjectRule<string>(new SuperannuationFundDescriptionAlreadyExistsRule(), _ => _.Description),
					MakeObjectRule<int>(new SuperannuationFundTypeCannotBeChangedRule(), _ => _.FundType),
					MakeObjectRule<string>(new SuperFundAbnRequiredRule(), _ => _.SuperProductAbn),
					MakeObjectRule<string>(new SuperFundAbnRegularExpressionMatchRule(), _ => _.SuperProductAbn),
					MakeObjectRule<string>(new SuperFundEsaStringRequiredRule(), _ => _.ElectronicServiceAddress),
					MakeObjectRule<string>(new SuperFundBsbStringRequiredRule(), _ => _.BankNumber),
					MakeObjectRule<string>(new SuperFundBsbRegularExpressionMatchRule(), _ => _.BankNumber),
					MakeObjectRule<string>(new SuperFundBankAccountNumberStringRequiredRule(), _ => _.AccountNumber),
					MakeObjectRule<string>(new SuperFundBankAccountNumberRegularExpressionMatchRule(), _ => _.AccountNumber),
				};
			}
		}
	}
}
