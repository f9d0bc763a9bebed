/*
 * A user control that turns a list of platform values into display entries and raises change
 * notifications so its layout can bind to them. Setting Platforms, through the property or through
 * XAML binding, runs OnPlatformsChanged and then CalculateItems, which rebuilds Items. While the
 * control is loaded, a locale change re-raises Title and asks each entry to refresh its translated
 * text.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GUI.Model;
using Utilizr.Globalisation;

namespace GUI.Controls
{
    public partial class StorePlatformSupportList : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty PlatformsProperty =
            DependencyProperty.Register("Platforms", typeof(List<StorePlatformSupportItem>), typeof(StorePlatformSupportList), new PropertyMetadata(null, OnPlatformsChanged));

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Runs whenever the dependency property value changes, including binding updates that skip
        /// the CLR setter.
        /// </summary>
        private static void OnPlatformsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not StorePlatformSupportList storePlatformSupport)
                return;
            
            storePlatformSupport.CalculateItems();
        }
        
        public List<StorePlatformSupportItem>? Platforms
        {
            get => (List<StorePlatformSupportItem>)GetValue(PlatformsProperty);
            set
            {
                // Lists compare by reference, so assigning the same list instance does nothing,
                // and in-place edits to that list never rebuild Items.
                if (Equals(Platforms, value)) return;
                
                SetValue(PlatformsProperty, value);
                OnPropertyChanged();
            }
        }
        
        private List<SupportStorePlatform>? _Items;
        public List<SupportStorePlatform>? Items
        {
            get => _Items;
            private set
            {
                if (Equals(_Items, value)) return;
                
                _Items = value;
                OnPropertyChanged();
            }
        }

        public ITranslatable Title { get; } = L._I("Where can this be used?", null);

        public StorePlatformSupportList()
        {
            InitializeComponent();
            
            LayoutRoot.DataContext = this;
            
            // The handler is attached while the control is loaded and detached when it is
            // unloaded, so L does not keep this control reachable after it leaves the tree.
            Loaded += (s, e) =>
            {
                // Removing the handler first keeps it attached once even if Loaded fires again;
                // the direct call then picks up a locale change made while unloaded.
                L.LocaleChanged -= OnLocaleChanged;
                L.LocaleChanged += OnLocaleChanged;
                OnLocaleChanged(this, EventArgs.Empty);
            };
            Unloaded += (s, e) => L.LocaleChanged -= OnLocaleChanged;
        }

        private void OnLocaleChanged(object? s, EventArgs e)
        {
            OnPropertyChanged(nameof(Title));
            Items?.ForEach(p => p.InvalidateLocale());
        }

        private void CalculateItems()
        {
            // Works from a snapshot, so the loop is unaffected if the caller's list changes during
            // the rebuild.
            var platforms = Platforms?.ToArray();

            // Null or empty input yields an empty list rather than null, so bindings get an empty
            // collection.
            if (platforms == null || platforms.Length < 1)
            {
                Items = new List<SupportStorePlatform>();
                return;
            }

            var newItems = new List<SupportStorePlatform>();
            
            // Entries keep input order and duplicates repeat. For example, [Windows, Browser]
            // gives Windows then Browser. A value with no matching branch below adds nothing.
            foreach (var platform in platforms)
            {
                if (platform == StorePlatformSupportItem.Browser)
                    newItems.Add(new SupportStorePlatform(L._I("Browser", null), "Web Browsers"));
                
                else if (platform == StorePlatformSupportItem.Windows)
                    newItems.Add(new SupportStorePlatform(L._I("Windows", null), "Desktops & Laptops"));
                
                else if (platform == StorePlatformSupportItem.MacOS)
                    newItems.Add(new SupportStorePlatform(L._I("macOS", null), "MacBooks, iMac & Macintosh"));
                
                else if (platform == StorePlatformSupportItem.Unix)
                    newItems.Add(new SupportStorePlatform(L._I("Unix", null), "Unix Systems (Debian, Ubuntu, Linux Mint, etc.)"));
                
                else if (platform == StorePlatformSupportItem.GooglePlayStore)
                    newItems.Add(new SupportStorePlatform(L._I("Google Play Store", null), "Android Devices"));
            }

            // A new list each time always differs by reference, so PropertyChanged fires for Items
            // on every rebuild.
            Items = newItems;
        }

        protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }

    public enum StorePlatformSupportItem
    {
        Browser = 1,
        Windows = 2,
        MacOS = 3,
        /// <summary>
        /// Unix is 0, so default(StorePlatformSupportItem) and an unset value equal Unix.
        /// </summary>
        Unix = 0,
        GooglePlayStore = 4,
        AppleAppStore = 5
    }
}
