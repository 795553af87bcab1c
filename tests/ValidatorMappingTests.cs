/*
 * Checks how ValidatorMapping.GetValidator resolves a type: mapped interfaces and object types
 * give a validator, some types give null, and one type throws.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.Validation;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Validators;
using Xunit;
using static VALNEVIK.JalviBex.BusinessLayer.Tests.CompanyFileContext;

namespace VALNEVIK.JalviBex.BusinessLayer.Tests
{
    public class ValidatorMappingTests
    {
        [Fact]
        public void GetValidator_lists_the_rules_of_a_mapped_type()
        {
            var rules = ValidatorMapping.GetValidator(typeof(ISuperannuationFund)).GetValidationRules(typeof(ISuperannuationFund)).ToList();

            Assert.Contains(rules, a => a.RuleName == "JalviBex.StringMaxLengthRule" && a.PropertyName == "Description");
            // Each listed rule must report the requested interface as its ObjectType.
            Assert.All(rules, a => Assert.Equal(typeof(ISuperannuationFund), a.ObjectType));
        }

        [Fact]
        public void GetValidator_finds_a_class_by_its_direct_interface_and_refuses_an_unmapped_type()
        {
            // The object from New<IBankingDetails>() is passed by its runtime type, so the mapping
            // must reach BankingDetailsValidator from that type.
            Assert.IsType<BankingDetailsValidator>(ValidatorMapping.GetValidator(New<IBankingDetails>().GetType()));
            Assert.Null(ValidatorMapping.GetValidator(typeof(IEmployeePaymentTemplateLineBase)));
            Assert.Null(ValidatorMapping.GetValidator(null));

            // Assert.Throws requires exactly Exception, not a subtype, and the message must
            // contain the type's full name.
            var exception = Assert.Throws<Exception>(() => ValidatorMapping.GetValidator(typeof(ISAPICategory)));
            Assert.Contains(typeof(ISAPICategory).FullName, exception.Message);
        }
    }
}
