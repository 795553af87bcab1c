/*
 * Exercises category validation and the category service against an in-memory company file built
 * by the shared context helpers. The validation tests seed a scope with a saved category whose
 * identifier is RET, then check the codes and property names the validator reports. The
 * rule-listing test checks rule metadata, and the service test checks the shape of the operation
 * trees built for insert, update and delete.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Validators;
using VALNEVIK.JalviBex.BusinessOperations;
using Xunit;
using static VALNEVIK.JalviBex.BusinessLayer.Tests.CompanyFileContext;

namespace VALNEVIK.JalviBex.BusinessLayer.Tests
{
    public class CategoryTests
    {
        /// <summary>
        /// Builds a category through the dynamic-type factory; the tests pass id 0 for a new record
        /// and a non-zero id for one already in the company file.
        /// </summary>
        private static ISAPICategory Category(int id, string identifier, string name = "Retail")
        {
            var category = New<ISAPICategory>();
            category.Id = id;
            category.Identifier = identifier;
            category.Name = name;
            return category;
        }

        [Theory]
        [InlineData("ret", ValidationCodes.CategoryIdentifierAlreadyExists)]
        [InlineData(" WHS", ValidationCodes.LeadingWhitespace)]
        [InlineData("WHS ", ValidationCodes.TrailingWhitespace)]
        [InlineData("ABCDEFGHIJKLMNOP", ValidationCodes.ExceedsMaxLength)]
        [InlineData("", ValidationCodes.StringMustBeAtLeastMinLengthCharacters)]
        [InlineData(null, ValidationCodes.FieldIsMandatory)]
        public void Validate_fails_a_bad_identifier_with_its_code(string identifier, ValidationCodes expected)
        {
            // The saved RET record is what the duplicate case collides with: the candidate has id
            // 0, so lowercase ret is reported as existing, which shows the existence check ignores
            // case.
            var context = Scope(Category(1, "RET"));

            // The validator also yields Success entries, so they are dropped first; each bad
            // identifier must then leave exactly one failure.
            var failures = new CategoryValidator().Validate(context, Category(0, identifier))
                .Where(a => a.Code != ValidationCodes.Success).ToList();

            Assert.Equal(new[] { expected }, failures.Select(a => a.Code));
            Assert.All(failures, a => Assert.Equal("Identifier", a.PropertyName));
        }

        [Fact]
        public void Validate_passes_a_good_category_and_its_own_saved_identifier()
        {
            var saved = Category(1, "RET");
            var context = Scope(saved);

            Assert.All(new CategoryValidator().ValidateAggregate(context, Category(0, "WHS")), a => Assert.Equal(ValidationCodes.Success, a.Code));
            // Validating the saved record against a scope that holds it passes, so the existence
            // rule does not count a record's own identifier as a clash.
            Assert.All(new CategoryValidator().Validate(context, saved), a => Assert.Equal(ValidationCodes.Success, a.Code));
        }

        [Fact]
        public void Validate_one_property_returns_only_its_results()
        {
            // A 31-character name is the only fault; naming the Name property limits the results
            // to it, so exactly one entry comes back.
            var results = new CategoryValidator().Validate(Scope(), Category(0, "WHS", new string('n', 31)), "Name").ToList();

            Assert.Equal(ValidationCodes.ExceedsMaxLength, Assert.Single(results).Code);
            Assert.Equal("Name", results[0].PropertyName);
        }

        [Fact]
        public void GetValidationRules_names_each_rule_with_its_parameters()
        {
            var rules = new CategoryValidator().GetValidationRules(typeof(ISAPICategory)).ToList();

            // The 16-letter identifier case above fails against the limit of 15 that is read here.
            Assert.Equal(8, rules.Count);
            var maxIdentifier = rules.Single(a => a.RuleName == "JalviBex.StringMaxLengthRule" && a.PropertyName == "Identifier");
            Assert.Equal("15", Assert.Single(maxIdentifier.Parameters).Value);
            Assert.Equal(typeof(ISAPICategory), maxIdentifier.ObjectType);
            Assert.Contains(rules, a => a.RuleName == "JalviBex.CategoryIdentifierExistsRule" && !a.Parameters.Any());
            // A null parameter is listed as null.
            var text02 = new CashPaymentEventValidator().GetValidationRules(typeof(ISAPICashPaymentEvent))
                .Single(a => a.RuleName == "JalviBex.RegularExpressionMatchByRegionRule" && a.PropertyName == "Text02");
            // The region-matching rule keeps its first parameter as a null entry rather than
            // omitting it, so parameter positions stay intact.
            Assert.Equal(new[] { null, "^[^\\x00-\\x1f,a-z\\r\\n]*$" }, text02.Parameters.Select(a => a.Value));
        }

        [Fact]
        public void CategoryService_builds_insert_update_and_delete_trees()
        {
            var service = new CategoryService();
            var category = Category(0, "WHS");

            var root = Tree();
            var insert = service.InsertItem(root, category);
            // Insert makes the save operation the tree item, with a single child that turns
            // category tracking on.
            Assert.Same(category, Assert.IsType<SaveAggregateBusinessOperation<ISAPICategory>>(insert.Item).Instance);
            Assert.True(Assert.IsType<ChangeCategoryTrackingStateBusinessOperation>(Assert.Single(insert.Children).Item).TrackCategories);

            var original = Category(2, "WH");
            var edit = service.UpdateItem(Tree(), category, original);
            Assert.IsType<EditAggregateBusinessOperation>(edit.Item);
            var steps = edit.Children.Select(a => a.Item).ToList();
            // Update deletes the original before saving the new instance, and the children hold
            // these steps in that order.
            Assert.Same(original, Assert.IsType<DeleteAggregateBusinessOperation<ISAPICategory>>(steps[0]).Instance);
            Assert.Same(category, Assert.IsType<SaveAggregateBusinessOperation<ISAPICategory>>(steps[1]).Instance);

            var delete = service.DeleteItem(Tree(), original);
            Assert.Same(original, Assert.IsType<DeleteAggregateBusinessOperation<ISAPICategory>>(delete.Item).Instance);
            // Delete is a lone operation with no follow-up steps.
            Assert.Empty(delete.Children);
        }
    }
}
