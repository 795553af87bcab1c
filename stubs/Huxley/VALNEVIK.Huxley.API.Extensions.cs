// Stand-in for the platform's expression helpers (VALNEVIK.Huxley.API.Extensions).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Core.Utilities;

namespace VALNEVIK.Huxley.API.Extensions
{
    public static class ExpressionExtensions
    {
        /// <summary>
        /// The member path an expression selects ("Amount.Value"); conversions are looked through,
        /// a method call gives its name and the parameter itself gives an empty string.
        /// </summary>
        public static string GetName<T, TValue>(this Expression<Func<T, TValue>> expression)
        {
            var names = new List<string>();
            var node = expression.Body;
            while (node != null)
            {
                switch (node)
                {
                    case UnaryExpression unary when unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked || unary.NodeType == ExpressionType.TypeAs:
                        node = unary.Operand;
                        continue;
                    case MemberExpression member:
                        names.Insert(0, member.Member.Name);
                        node = member.Expression;
                        continue;
                    case MethodCallExpression call:
                        names.Insert(0, call.Method.Name);
                        node = call.Object;
                        continue;
                }

                break;
            }

            return string.Join(".", names);
        }
    }

    public static class AccountProjectionExtensions
    {
        /// <summary>Transactions can be posted to detail accounts only, not to headers.</summary>
        public static bool IsPostable(this IAccountValidationProjection account) => !account.IsHeader;

        /// <summary>An account kept in a currency other than the local one.</summary>
        public static bool IsForeignCurrency(this IAccountProjection account) => account.ForeignCurrencyId.HasValue;
    }

    public static class EventVoucherExtensions
    {
        /// <summary>A miscellaneous sale or purchase: one with a miscellaneous line.</summary>
        public static bool IsMiscellaneousVoucher<TLine>(this IEventVoucher<TLine> eventVoucher) =>
            eventVoucher.Lines.OfType<IEventVoucherMiscellaneousLine>().Any();
    }

    public static class AddressExtensions
    {
        /// <summary>The address on one line: street, then town, state and postcode, then country; blank parts left out.</summary>
        public static string FullAddress(this IAddress address)
        {
            if (address == null)
            {
                return string.Empty;
            }

            var town = string.Join(" ", new[] { address.City, address.State, address.PostalCode }.Where(a => !string.IsNullOrWhiteSpace(a)));
            return string.Join(", ", new[] { address.Street, town, address.Country }.Where(a => !string.IsNullOrWhiteSpace(a)));
        }

        /// <summary>
        /// An address with no country is taken to be in the company's own region; otherwise its
        /// country must be Australia.
        /// </summary>
        public static bool IsInAustralia(this IAddress address, ComplianceRegion complianceRegion) =>
            string.IsNullOrWhiteSpace(address.Country)
                ? complianceRegion == ComplianceRegion.Australia
                : CountryResourceHelper.GetCountryCode(address.Country) == "AU";
    }

    public static class EmployeeProjectionExtensions
    {
        /// <summary>An individual's first and last name (<c>Name2</c> and <c>Name</c>); otherwise the company name.</summary>
        public static string FullName(this IEmployeeProjection employee) =>
            employee.IsIndividual ? (employee.Name2 + " " + employee.Name).Trim() : employee.CompanyName;
    }

    public static class EmployeePaymentTemplateExtensions
    {
        /// <summary>
        /// What the employee is paid: the wages (salary and hourly lines) less the deductions, the
        /// superannuation deductions and the tax. Expenses, entitlements and employer
        /// superannuation are not paid to the employee.
        /// </summary>
        public static decimal CalculatedNetAmount(this IEmployeePaymentTemplate template)
        {
            return template.Lines.OfType<IEmployeePaymentTemplateFinancialLine>().Sum(line =>
            {
                switch (line)
                {
                    case IEmployeePaymentTemplateLine _:
                    case IEmployeePaymentTemplateHourlyWagesLine _:
                        return line.Amount.Value;
                    case IEmployeePaymentTemplateDeductionLine _:
                    case IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine _:
                    case IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine _:
                    case IEmployeePaymentTemplateTaxLine _:
                        return -line.Amount.Value;
                    default:
                        return decimal.Zero;
                }
            });
        }
    }
}
