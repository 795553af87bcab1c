namespace VALNEVIK.JalviBex.API.Container.Services
{
    /// <summary>
    /// The feature asked for, and the identifier it is evaluated for.
    /// </summary>
    public interface IFeatureToggleContainer
    {
        string Identifier { get; set; }
        string Feature { get; set; }
    }
}
