/*
 * Backs the gaming mode settings page. It exposes the current gaming mode state read from
 * ServiceState, translatable titles and bullet text, and a pre-toggle delegate that sends the new
 * state to the service over IPC. The constructor links locale changes to property change
 * notifications, so bound text is re-read in the new language.
 */
using System;
using System.Threading.Tasks;
using GUI.Util;
using Ipc.Protos.SSApp;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Controls.Toggle;
using Utilizr.WPF.Util;
using static Utilizr.Globalisation.L;

namespace GUI.ViewModel.Settings;

public class GamingModeViewModel : ParentViewModel
{
    private const char _bulletChar = '•';
    
    /// <summary>
    /// Each read wraps TrySetGameMode in a new delegate instance.
    /// </summary>
    public PreToggledCheckDelegate GameModePreToggle => new PreToggledCheckDelegate(TrySetGameMode);

    public bool GameModeEnabled => ServiceState.UserPreferences.GameMode.EnableGameMode;

    //toggle narration
    public ITranslatable ToggleStateNarration(bool state) =>
        state ? Strings.Generic_ToggleNarration_ON() : Strings.Generic_ToggleNarration_OFF();

    public string GameModeToggleNarration => $"{ToggleTitle.Translation} {ToggleStateNarration(GameModeEnabled)}";
    
    public ITranslatable Title { get; } = _I(Strings.GS_GAMINGMODE_PAGE_MENU_ITEM_DISPLAYNAME);
    public ITranslatable ToggleTitle { get; } = _I(Strings.GS_GAMINGMODE_PAGE_TITLE);
    public ITranslatable ToggleDescription { get; } = _I(Strings.GS_GAMINGMODE_PAGE_DESCRIPTION, () => Args(BrandConfigHelper.BrandDisplayName));
    
    public ITranslatable Bullet1 { get; } = _I(Strings.GS_GAMINGMODE_PAGE_BULLET1, () => Args(_bulletChar, BrandConfigHelper.BrandDisplayName));
    public ITranslatable Bullet2 { get; } = _I(Strings.GS_GAMINGMODE_PAGE_BULLET2, () => Args(_bulletChar));
    public ITranslatable Bullet3 { get; } = _I(Strings.GS_GAMINGMODE_PAGE_BULLET3, () => Args(_bulletChar));
    public ITranslatable Bullet4 { get; } = _I(Strings.GS_GAMINGMODE_PAGE_BULLET4, () => Args(_bulletChar));

    public GamingModeViewModel()
    {
        LocaleChanged += (s, e) =>
        {
            OnPropertyChanged(nameof(Title),
                nameof(ToggleTitle),
                nameof(ToggleDescription),
                nameof(Bullet1),
                nameof(Bullet2),
                nameof(Bullet3),
                nameof(Bullet4));
        };
    }

    /// <summary>
    /// Sends the requested state to the service and records a setting-change metric, passing the
    /// new value and its opposite as the previous one. It then raises GameModeEnabled so bindings
    /// re-read ServiceState. Returns true only when the request differs from the state read before
    /// the call: for example, a stored false and a request of true gives true. Any exception is
    /// logged and gives false.
    /// </summary>
    private async Task<bool> TrySetGameMode(bool newToggledState)
    {
        try
        {
            // Captured before the IPC call, so the final comparison is against the pre-change
            // value.
            bool originalState = ServiceState.UserPreferences.GameMode.EnableGameMode;

            await IpcClients.InvokeAsync<SSApp.SSAppClient>(async ssAppClient =>
            {
                await ssAppClient.UpdateGameModeSettingAsync(new() { GameModeEnabled = newToggledState });
            });


            string action = newToggledState ? 
                WebAnalyticsHelper.InteractionSettingEnabled__e : 
                WebAnalyticsHelper.InteractionSettingDisabled__e;
            
            metric_geezer.MetricGeezer.Send(p => p.OnSettingChange(
                WebAnalyticsHelper.SettingNameGamingMode__e,
                action,
                WebAnalyticsHelper.SourceTrayOptionsMenu__e,
                newToggledState ? WebAnalyticsHelper.InteractionSettingEnabled__e : WebAnalyticsHelper.InteractionSettingDisabled__e,
                !newToggledState ? WebAnalyticsHelper.InteractionSettingEnabled__e : WebAnalyticsHelper.InteractionSettingDisabled__e));

            OnPropertyChanged(nameof(GameModeEnabled));

            return originalState != newToggledState;
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex, "Failed to toggle gaming mode");
            return false;
        }
    }
}
