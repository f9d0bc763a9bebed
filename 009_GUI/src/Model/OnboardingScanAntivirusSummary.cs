/*
 * Turns an antivirus on-demand scan summary into one item for the onboarding multi-scanner
 * overview, choosing its title, message, icon and exclamation colour by severity. Malware outranks
 * PUA in every choice, and a summary with neither is shown as all clear. Icon, IsLargeIcon and
 * ExclamationIcon are fixed in the constructor from the summary, while Title, Message and
 * NarratorDescription are rebuilt on each read. InvalidateLocale raises change notifications so
 * listeners re-read the localized texts.
 */
using System.ComponentModel;
using Brand;
using GUI.Controls;
using GUI.Locale;
using Ipc.Protos;
using Ipc.Protos.Antivirus;
using Utilizr.Globalisation;
using Utilizr.Globalisation.Extensions;
using Utilizr.Util;
using static GUI.Locale.LocaleText;

namespace GUI.Model;

public class OnboardingScanAntivirusSummary : INotifyPropertyChanged, IMultiScannerOverviewItem
{
    public event PropertyChangedEventHandler? PropertyChanged;

    public bool CanBeActioned { get; }
    public bool IsLargeIcon { get; }
    public bool HasResults => _summary.HasMalwareOrPua;

    public int PriorityIndex { get; }

    /// <summary>
    /// Uses isHumanReadable true, so on the all-clear path its three format arguments are empty
    /// strings; otherwise it gives the same text as Message.
    /// </summary>
    public ITranslatable NarratorDescription => GenerateMessage(true);

    public string Icon { get; }
    public bool Actioned
    {
        get => _actioned;
        set
        {
            if (_actioned == value)
            {
                return;
            }
            _actioned = value;
            OnPropertyChanged(nameof(Actioned));
        }
    }

    private bool _actioned = false;

    private MultiScannerItemExclamationType _statusIcon;

    /// <summary>
    /// Malware is checked first, so a summary with both malware and PUA gets the malware title;
    /// with neither, Title is null. Counts are passed as delegates, which read the summary when
    /// they are evaluated.
    /// </summary>
    public ITranslatable? Title
    {
        get
        {
            if (_summary.HasMalware)
            {
                return L._IP(LocaleText.OnboardingMultiscan.MalwareFound.MalwareFound_singular,
                    LocaleText.OnboardingMultiscan.MalwareFound.MalwareFound_plural,
                    () => _summary.MalwareCount,
                    () => L.Args(_summary.MalwareCount));
            }

            if (_summary.HasPua)
            {
                return L._IP(LocaleText.OnboardingMultiscan.PuaFound.PuaFound_singular,
                    LocaleText.OnboardingMultiscan.PuaFound.PuaFound_plural,
                    () => _summary.PuaCount,
                    () => L.Args(_summary.PuaCount));
            }
            
            return null;
        }
    }

    public ITranslatable? Message => GenerateMessage(false);

    public MultiScannerItemExclamationType ExclamationIcon
    {
        get => _statusIcon;
        set
        {
            if (_statusIcon == value)
            {
                return;
            }
            _statusIcon = value;
            OnPropertyChanged(nameof(ExclamationIcon));
        }
    }

    public ITranslatable? ParentTitle { get; } =
        L._I(OnboardingMultiscan.WhatWeFound, () => L.Args((Loadable<Config>.Instance.BrandDisplayName)));

    private readonly OnDemandScanProgressSummary _summary;

    public OnboardingScanAntivirusSummary(OnDemandScanProgressSummary scanSummary)
    {
        _summary = scanSummary;
        IsLargeIcon = scanSummary.HasMalware;
        // Malware gives Red, otherwise PUA gives Orange, otherwise None; the setter's notification
        // reaches no one, as no handler can be attached yet.
        ExclamationIcon = _summary.HasMalware
            ? MultiScannerItemExclamationType.Red
            : _summary.HasPua
                ? MultiScannerItemExclamationType.Orange
                : MultiScannerItemExclamationType.None;
        Icon = _summary.HasMalwareOrPua ? Icons.MaliciousFiles : Icons.Green_tick_24px;
    }

    /// <summary>
    /// The flag matters only on the all-clear path, where true swaps each of the three format
    /// arguments for an empty string.
    /// </summary>
    private ITranslatable? GenerateMessage(bool isHumanReadable)
    {
        if (_summary.HasMalware)
        {
            return L._I(OnboardingMultiscan.MalwareSummaryMessage);
        }
        if (_summary.HasPua)
        {
            return L._I(CleanupResults.CleanupSummaryMessage);
        }

        return L._I(GPMalware.AllClear,
            () => L.Args(isHumanReadable ? string.Empty : ErrorReport.EmailSubject,
                isHumanReadable ? string.Empty : MultiscannerWindows.ProtectionTag,
                isHumanReadable ? string.Empty : MultiscannerWindows.ProtectionTag_name));
    }

    public void InvalidateLocale()
    {
        // Names all four localized texts, ParentTitle included, so listeners re-read them after a
        // locale change.
        OnPropertyChanged(nameof(Title), nameof(Message), nameof(NarratorDescription), nameof(ParentTitle));
    }

    protected virtual void OnPropertyChanged(params string[] propertyNames)
    {
        foreach (var propertyName in propertyNames)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
