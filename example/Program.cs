// The start: does the host's part (a company file, a scope over it) and runs the program's own
// validators and services on input it makes, printing what comes back.
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.CompanyFile;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Validators;
using VALNEVIK.JalviBex.Dynamic;

static ISAPICategory Category(int id, string identifier)
{
    var category = JalviBexDynamicType<ISAPICategory>.NewInstance();
    category.Id = id;
    category.Identifier = identifier;
    return category;
}

static void Print(Tree<IBusinessOperation> node, string indent = "  ")
{
    Console.WriteLine($"{indent}{node.Item?.GetType().Name ?? "(root)"}");
    foreach (var child in node.Children)
    {
        Print(child, indent + "  ");
    }
}

var companyFile = new InMemoryCompanyFile().Add(Category(1, "RET"));
var scope = new ScopedDictionary(new ExecutionContext { CompanyFile = companyFile });

foreach (var identifier in new[] { "RET", " WHS", "WHS" })
{
    Console.WriteLine($"Validate category '{identifier}':");
    foreach (var result in new CategoryValidator().Validate(scope, Category(0, identifier)))
    {
        Console.WriteLine($"  {result.PropertyName}: {result.Code}");
    }
}

var root = new Tree<IBusinessOperation>(scope);
new CategoryService().InsertItem(root, Category(0, "WHS"));
Console.WriteLine("Insert category 'WHS':");
Print(root);
