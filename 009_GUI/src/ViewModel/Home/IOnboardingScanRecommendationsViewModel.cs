/*
 * Disposable onboarding recommendation page. Return and GoToNextRecommendation pass the page
 * itself, so a host can tell which page raised them. NextCommand and NextText drive the forward
 * button, and the view is built as LazyUI.
 */
using System;
using System.Windows.Input;

using Utilizr.Globalisation;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Home;

public interface IOnboardingScanRecommendationsViewModel : IDisposable
{
    delegate void OnboardingScanRecommendationChangedDelegate(IOnboardingScanRecommendationsViewModel vm);

    event OnboardingScanRecommendationChangedDelegate Return;
    event OnboardingScanRecommendationChangedDelegate GoToNextRecommendation;

    ICommand NextCommand { get; }

    ITranslatable NextText { get; }

    LazyUI View { get; }

    string AnalyticsUniqueName { get; }

    void InvalidateLocale();
}
