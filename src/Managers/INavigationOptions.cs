namespace Taps.Managers
{
    /// <summary>
    /// Options carried to the next scene by NavigationManager.options.
    /// </summary>
    public interface INavigationOptions
    {
    }
}
