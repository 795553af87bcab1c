// Stand-in for the platform's feature authorisation (VALNEVIK.Huxley.BusinessLayer.Security.Authorisation).
using System;

namespace VALNEVIK.Huxley.BusinessLayer.Security.Authorisation
{
    /// <summary>A feature of the product that a licence may or may not include.</summary>
    public enum ProductFeature
    {
        INVENTORY_ENGINE,
    }

    /// <summary>Marks a service method that only a licence with the feature may run.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RequiredFeatureAttribute : Attribute
    {
        public RequiredFeatureAttribute(ProductFeature feature)
        {
            Feature = feature;
        }

        public ProductFeature Feature { get; }
    }
}
