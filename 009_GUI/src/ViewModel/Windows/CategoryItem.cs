/*
 * Holds display data for one category entry, plus an observable collection type to list such
 * entries. The constructor sets every value once, and none of them changes afterwards. The only
 * notifications come from LocaleChanged, which passes four names to OnPropertyChanged.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Utilizr.Globalisation;

namespace GUI.ViewModel.Windows;

/// <summary>
/// Adds nothing to ObservableCollection, so adding or removing items raises the usual
/// collection-change events.
/// </summary>
public class CategoryItemData : ObservableCollection<CategoryItem>
{
}

public class CategoryItem : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    public ITranslatable Title { get; }
    public ITranslatable Description { get; }
    public ITranslatable SecondLine { get; }
    public string IconFilePath { get; }
    public bool IsIncluded { get; }
    public ITranslatable ThirdLine { get; }
    public string ShadowGeometry { get; }
    public bool IsMalware { get; }

    /// <summary>
    /// isIncluded and isMalware default to false when omitted.
    /// </summary>
    public CategoryItem(ITranslatable title,
        ITranslatable description,
        ITranslatable secondLine,
        ITranslatable thirdLine,
        string icon,
        string shadowGeometry,
        bool isIncluded = false,
        bool isMalware = false)
    {
        Title = title;
        Description = description;
        SecondLine = secondLine;
        IconFilePath = icon;
        IsIncluded = isIncluded;
        ThirdLine = thirdLine;
        ShadowGeometry = shadowGeometry;
        IsMalware = isMalware;
    }

    /// <summary>
    /// The names come from LocalisationHelper members, not from this class's properties, so only
    /// bindings using those names re-read.
    /// </summary>
    public void LocaleChanged()
    {
            OnPropertyChanged(
                nameof(LocalisationHelper.BytesDescription),
                nameof(LocalisationHelper.SecurityThreatDescription),
                nameof(LocalisationHelper.TrackerDescription),
                nameof(LocalisationHelper.TitleText));
    }

    /// <summary>
    /// Raises PropertyChanged once per name, in order. With no subscribers, each call is skipped,
    /// and an empty array raises nothing.
    /// </summary>
    protected virtual void OnPropertyChanged(params string[] propertyNames)
    {
        foreach (var propertyName in propertyNames)
        {
            PropertyChanged?.Invoke
                (this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
