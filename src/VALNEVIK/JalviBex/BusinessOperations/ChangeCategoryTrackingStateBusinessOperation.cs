using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Switches the company preference that tracks transactions by category.
    /// </summary>
    public class ChangeCategoryTrackingStateBusinessOperation : IBusinessOperation
    {
        public ChangeCategoryTrackingStateBusinessOperation(bool trackCategories)
        {
            TrackCategories = trackCategories;
        }

        public bool TrackCategories { get; }
    }
}
