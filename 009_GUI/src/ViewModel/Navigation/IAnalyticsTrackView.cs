/*
 * Gives a view's analytics name and feature type for tracking.
 */
namespace GUI.ViewModel.Navigation;

public interface IAnalyticsTrackView
{
    string AnalyticsViewName { get; }
    string AnalyticsViewFeatureType { get; }
}
