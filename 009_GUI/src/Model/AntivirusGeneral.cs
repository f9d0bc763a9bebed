/*
 * Defines three bindable option models for antivirus views. The first is an allow-list entry with
 * an editable item type and value. The second wraps a file-types-to-scan choice with a friendly
 * name. The third is an on-demand scan option that derives its title, description, icon and
 * narration from its scan type. Each raises PropertyChanged through a params helper, so one call
 * can announce several properties, and each has InvalidateLocale so views re-read translatable
 * text after a language change. The first two also implement INarrattable and report the friendly
 * name's current translation as their narrator state.
 */
using System;
using System.ComponentModel;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using Utilizr.Globalisation;

namespace GUI.Model
{
    public class AllowListOption : INotifyPropertyChanged, INarrattable
    {
        private ITranslatable _friendlyName;
        private ITranslatable _watermarkText;
        private AllowedItemType? _itemType;
        private string _value;
        /// <summary>
        /// Starts with a fixed accessibility description that the constructor leaves alone; only
        /// the setter replaces it.
        /// </summary>
        private ITranslatable _narratorItemDescription = L.I(nameof(@L.Main_A11y_Description));

        public AllowListOption(AllowedItemType? itemType, ITranslatable friendlyName, ITranslatable watermarkText)
        {
            ItemType = itemType;
            FriendlyName = friendlyName;
            WatermarkText = watermarkText;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ITranslatable FriendlyName
        {
            get => _friendlyName;
            set
            {
                // Returns early when the new value equals the current one, so assigning the same
                // object raises no event.
                if (Equals(_friendlyName, value)) return;
                _friendlyName = value;
                OnPropertyChanged(nameof(FriendlyName));
            }
        }

        public ITranslatable WatermarkText
        {
            get => _watermarkText;
            set
            {
                if (Equals(_watermarkText, value)) return;
                _watermarkText = value;
                OnPropertyChanged(nameof(WatermarkText));
            }
        }

        public AllowedItemType? ItemType
        {
            get => _itemType;
            set
            {
                // Nullable.Equals treats two nulls as equal and a null against any value as
                // different, so going from null to a type notifies.
                if (Nullable.Equals(_itemType, value)) return;
                _itemType = value;
                OnPropertyChanged(nameof(ItemType));
            }
        }

        public string Value
        {
            get => _value;
            set
            {
                // Ordinal comparison makes case count, so changing "a" to "A" raises a
                // notification.
                if (string.Equals(_value, value, StringComparison.Ordinal)) return;
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }

		public ITranslatable NarratorItemDescription
        {
            get => _narratorItemDescription;
            set
            {
                if (Equals(_narratorItemDescription, value)) return;
                _narratorItemDescription = value;

                OnPropertyChanged(nameof(NarratorItemDescription));
            }
        }

        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(FriendlyName), nameof(WatermarkText), nameof(NarratorItemDescription));
        }

        /// <summary>
        /// Any code that falls back to ToString gets empty text instead of the type name.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var item in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(item));
        }

        /// <summary>
        /// Reads the translation at call time, so after a locale change it returns the new
        /// language. FriendlyName must be non-null here.
        /// </summary>
        public string NarratorItemState()
        {
            return FriendlyName.Translation;
        }
    }

    public class AvFileTypesToScanWrapper : INotifyPropertyChanged, INarrattable
	{
		private ITranslatable _narratorItemDescription;

		public AvFileTypesToScanWrapper(AvFileTypesToScan fileTypesToScan, ITranslatable narratorDescription)
		{
			FileTypesToScan = fileTypesToScan;
			// Smart maps to the Default label and All maps to the Thorough label. Every other
			// value, including any unlisted enum member, falls through to the Executable label.
			FriendlyName = fileTypesToScan switch {
				AvFileTypesToScan.Smart   => L.I(nameof(@L.Main_Opt_Antivirus_FriendlyName_Default)),
				AvFileTypesToScan.All  => L.I(nameof(@L.Main_Opt_Antivirus_FriendlyName_Thorough)),
				_                           => L.I(nameof(L.Main_Opt_Antivirus_FriendlyName_Executable))};
			NarratorItemDescription = narratorDescription;
		}

		/// <summary>
		/// Both of these are set once in the constructor, so InvalidateLocale announcing
		/// FriendlyName only prompts views to re-read its translation.
		/// </summary>
		public AvFileTypesToScan FileTypesToScan { get; }
		public ITranslatable FriendlyName { get; }

		public ITranslatable NarratorItemDescription
		{
			get => _narratorItemDescription;
			set
			{
				if (Equals(_narratorItemDescription, value)) return;
				_narratorItemDescription = value;
				OnPropertyChanged(nameof(NarratorItemDescription));
			}
		}

		/// <summary>
		/// Instruct the requester to update their translations
		/// </summary>
		public void InvalidateLocale()
		{
			OnPropertyChanged(nameof(FriendlyName), nameof(NarratorItemDescription));
		}


		public override string ToString()
		{
			return string.Empty;
		}

		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void OnPropertyChanged(params string[] propertyNames)
		{
			foreach (string item in propertyNames)
			{
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(item));
			}
		}

		public string NarratorItemState()
		{
			return FriendlyName.Translation;
		}
	}

    public class AvStartScanOption : INotifyPropertyChanged
    {
        public AvStartScanOption(OnDemandScanType scanType)
        {
            ScanType = scanType;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ITranslatable Title
        {
            get
            {
                // Computed on every read from the scan type, so there is no stored title to keep
                // in sync.
                return ScanType.ToFriendlyShortName();
            }
        }

        public ITranslatable Message
        {
            get
            {
                // Unlisted scan types get an empty translatable rather than null, so bindings
                // always have an object to read.
                return ScanType switch
                {
                    OnDemandScanType.Quick => L.I(nameof(@L.Main_Opt_Antivirus_Mode_QuickScan_Description)),
                    OnDemandScanType.System => L.I(nameof(@L.Main_Opt_Antivirus_Mode_FullScan_Description)),
                    OnDemandScanType.CustomUi => L.I(nameof(@L.Main_Opt_Antivirus_Mode_CustomScan_Description)),
                    _ => string.Empty.WrapAsTranslatable(),
                };
            }
        }

        public string Icon
        {
            get
            {
                // Unlisted scan types get null here, not an empty string.
                return ScanType switch
                {
                    OnDemandScanType.Quick => "d",
                    OnDemandScanType.System => "c",
                    OnDemandScanType.CustomUi => "e",
                    _ => null,
                };
            }
        }

        public ITranslatable ButtonTextRun { get; } = L.I(nameof(@L.Main_Opt_Antivirus_Mode_Run));

        public ITranslatable ButtonTextConfigure { get; } = L.I(nameof(@L.Main_Opt_Antivirus_Mode_Configure));

        public ITranslatable ButtonNarration
        {
            get
            {
                // Quick and System scans narrate their description text, CustomUi narrates the Run
                // button text, and any other type narrates nothing.
                return ScanType switch
                {
                    OnDemandScanType.Quick => Message,
                    OnDemandScanType.System => Message,
                    OnDemandScanType.CustomUi => ButtonTextRun,
                    _ => string.Empty.WrapAsTranslatable(),
                };
            }
        }

        public OnDemandScanType ScanType { get; }

        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(Title), nameof(Message), nameof(ButtonTextRun), nameof(ButtonTextConfigure));
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var item in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(item));
        }
    }
}
