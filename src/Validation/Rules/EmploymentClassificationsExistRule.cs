/*
 * Applies the generic id-existence check to employment classifications, looking ids up in the
 * scoped set of all employment classifications.
 */
using VALNEVIK.JalviBex.QueryRepository;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class EmploymentClassificationsExistRule
        : EntitiesExistRule<IEmploymentClassificationValidationProjection>
    {
        public EmploymentClassificationsExistRule() 
            : base(QueryRepository.Utilities.ScopedValues.AllEmploymentClassificationsWithEntityFrameworkProjection)
        {
        }
    }
}
