/*
 * Drives a window that offers one add-on for purchase. The add-on's tier, prices, discount and
 * plan code decide the button text, disclaimer wording, brand name and bullet points. A single
 * state value (Splash, ProcessingPayment, OrderFailed, PurchaseComplete, OrderPending) is exposed
 * through Is* flags that pick the visible panel. The constructor wires the commands, the locale
 * refresh and the escape key, then switches to OrderPending if this add-on was ordered in the last
 * 24 hours, and fills in the brand-specific texts. Buy moves to ProcessingPayment and sends a
 * purchase request over IPC carrying the AgreedTerms; the reply is handled on the UI dispatcher,
 * which fills the receipt texts or marks the order failed.
 */
using DorveNia.Api;
using Brand;
using GUI.Controls;
using GUI.Model;
using GUI.Shapes;
using GUI.Util;
using GUI.Windows;
using HelperClient;
using Ipc.Protos.SSApp;
using metric_geezer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Attached;
using Utilizr.WPF.Extension;
using GUI.ViewModel.Home;
using static Ipc.Protos.SSApp.SSApp;
using Addon = Ipc.Protos.SSApp.Addon;

namespace GUI.ViewModel.Windows
{
	/// <summary>
	/// One instance per window; it keeps the window so it can close it and attach the escape-key
	/// action to it.
	/// </summary>
	public class InAppPurchaseViewModel : ParentViewModel
	{
		private readonly Addon _addon;
		private readonly InAppPurchaseWindow _win;
		/// <summary>
		/// Stays null until StartBuy's IPC call returns, so HelpDetailCompleteText and DoBilling
		/// read it with null-conditional access.
		/// </summary>
		AddonPurchaseResponse _purchaseResponse;
		/// <summary>
		/// Supplies the background SVG and is told through SuccessfulAddonPurchaseHook once a
		/// purchase succeeds.
		/// </summary>
		private readonly IAddonViewModel _addonViewModel;


		/// <summary>
		/// Lower-cased prefix plus plan code, passed with every web link this view opens.
		/// </summary>
		private readonly string _analyticsViewName;
		/// <summary>
		/// Built in the constructor with the plain-text disclaimer; the checkbox toggle stamps it
		/// and StartBuy calls SetDeltas on it before sending it with the request.
		/// </summary>
		private readonly AgreedTerms _agreedTerms;

		private ITranslatable _headerText;
		public ITranslatable DiscountText { get; }
		public ITranslatable ButtonText
		{
			get
			{
				// Tier 1 has its own text, tiers 2 and 4 share one, and every other tier (3, 5 and
				// anything else) gets the default. GetDisclaimerText embeds this translation, so
				// the disclaimer always names the same button label.
				switch (this.Tier)
				{
					case 1:
						return L._I(GUI.Pricing.INAPP_PURCHASE_CONTINUE_BUTTON_TEXT_TIER_1);
					case 2:
					case 4:
						return L._I(GUI.Pricing.INAPP_PURCHASE_CONTINUE_BUTTON_TEXT_TIER_2_4);
					default:
						return L._I(GUI.Pricing.INAPP_PURCHASE_CONTINUE_BUTTON_TEXT);
				}
			}
		}
		private ITranslatable _buttonNoThanksText = L._I(Pricing.INAPP_PURCHASE_CONTINUE_BUTTON_NO_THANKS);

		public ITranslatable ButtonNoThanksText
		{
			get => _buttonNoThanksText;
			set { if (Equals(_buttonNoThanksText, value)) return; _buttonNoThanksText = value; OnPropertyChanged(nameof(this.ButtonNoThanksText)); }
		}

		public ITranslatable HeaderText
		{
			get => _headerText;
			set
			{
				if (Equals(_headerText, value)) return;
				_headerText = value;
				OnPropertyChanged(nameof(this.HeaderText));
			}
		}


		public string BackgroundSvg
		{
			get => this._addonViewModel.InAppPurchaseBackgroundSvg;
		}

		private List<BulletPointInfo> _bulletPoints;
		public List<BulletPointInfo> BulletPoints
		{
			get => _bulletPoints;
			set
			{
				if (Equals(_bulletPoints, value)) return;
				_bulletPoints = value;
				OnPropertyChanged(nameof(this.BulletPoints));
			}
		}

		public string SplashSvgIcon
		{
			// Only the add-on with this one key gets its own splash icon; every other add-on uses
			// the shared one.
			get => _addon.AddonKey == AddonKeys.GREAT_CHEF_SMASH_2_AND_3 ?
				InAppPurchaseSplashIconStyles.SMASH_2_AND_3_SPLASH
				: Appearance.GREAT_CHEF_SPLASH;
		}

		public int Tier => _addon.Tier;

		/// <summary>
		/// Only tiers 3 and 5 ask for an explicit tick. For other tiers the constructor presets
		/// IsDisclaimerChecked to true, so HighlightDisclaimer cannot turn on.
		/// </summary>
		public bool TierNeedsCheckBox => Tier == 3 || Tier == 5;


		/// <summary>
		/// Inline-markup form for the view; the constructor stores the plain form (argument true)
		/// in the agreed terms.
		/// </summary>
		public string DisclaimerText => GetDisclaimerText(false);


		/// <summary>
		/// Also reused by RegularText and by both disclaimer formats, so the regular price reads
		/// the same everywhere.
		/// </summary>
		public string RegularPrice => string.Format(GUI.Pricing.FORMAT_DOLLAR_AMOUNT, _addon.CurrencySymbol, _addon.RegularPrice);
		/// <summary>
		/// Wraps the regular price between the bold-black begin and end markers inside the
		/// localized sentence.
		/// </summary>
		public string RegularText => L._(GUI.Pricing.INAPP_PURCHASE_REGULAR_PRICE_FMT, Models.Colours.BOLD_TEXT_BLACK, InAppPurchaseStyles.BOLD_TEXT_BLACK_BEGIN, RegularPrice, InAppPurchaseStyles.BOLD_TEXT_END);
		public string NowPrice => string.Format(GUI.Pricing.FORMAT_DOLLAR_AMOUNT, _addon.CurrencySymbol, _addon.Price);
		public string NowText => L._(GUI.Pricing.INAPP_PURCHASE_NOW_PRICE_FMT, NowPrice);


		public ICommand ToggleDisclaimerTextAgreedCommand { get; }
		public ICommand BuyCommand { get; }
		public ICommand NoThankYouCommand { get; }
		public ICommand CancelClickCommand { get; }
		public ICommand TermsClickCommand { get; }
		public ICommand PrivacyPolicyClickCommand { get; }
		public ICommand MyServicesClickCommand { get; }
		public ICommand WithdrawalClickCommand { get; }

		/// <summary>
		/// Starts false; the constructor sets it from TierNeedsCheckBox before any command can run.
		/// </summary>
		private bool _isDisclaimerChecked = false;
		public bool IsDisclaimerChecked
		{
			get => _isDisclaimerChecked;
			set
			{
				if (_isDisclaimerChecked == value) return;
				_isDisclaimerChecked = value;
				OnPropertyChanged(nameof(IsDisclaimerChecked));
				// HighlightDisclaimer depends on this value, so ticking the box clears the
				// highlight straight away.
				OnPropertyChanged(nameof(HighlightDisclaimer));
			}
		}

		private bool _buyButtonHasMouseDown = false;
		/// <summary>
		/// Together with IsDisclaimerChecked, this drives HighlightDisclaimer, and it raises that
		/// change as well.
		/// </summary>
		public bool BuyButtonHasMouseDown
		{
			get => _buyButtonHasMouseDown;
			set
			{
				if (_buyButtonHasMouseDown == value) return;
				_buyButtonHasMouseDown = value;
				OnPropertyChanged(nameof(HighlightDisclaimer));
				OnPropertyChanged(nameof(BuyButtonHasMouseDown));
			}
		}

		/// <summary>
		/// Example: on tier 3 with the box unticked, pressing Buy gives true; after
		/// ToggleDisclaimerTextAgreedCommand ticks the box it gives false.
		/// </summary>
		public bool HighlightDisclaimer => !IsDisclaimerChecked && BuyButtonHasMouseDown;

		/// <summary>
		/// Starts on Splash. Each change re-raises all five Is* flags so the panel bindings switch
		/// together.
		/// </summary>
		private InAppPurchaseViewState _inAppPurchaseState = InAppPurchaseViewState.Splash;
		public InAppPurchaseViewState InAppPurchaseState
		{
			get { return _inAppPurchaseState; }
			set
			{
				if (_inAppPurchaseState == value) return;
				_inAppPurchaseState = value;
				OnPropertyChanged(nameof(InAppPurchaseState));
				OnPropertyChanged(nameof(IsSplashVisible));
				OnPropertyChanged(nameof(IsProcessingPayment));
				OnPropertyChanged(nameof(IsOrderFailed));
				OnPropertyChanged(nameof(IsPurchaseComplete));
				OnPropertyChanged(nameof(IsOrderPending));
			}
		}

		public bool IsSplashVisible => InAppPurchaseState == InAppPurchaseViewState.Splash;
		public bool IsProcessingPayment => InAppPurchaseState == InAppPurchaseViewState.ProcessingPayment;
		public bool IsOrderFailed => InAppPurchaseState == InAppPurchaseViewState.OrderFailed;
		public bool IsPurchaseComplete => InAppPurchaseState == InAppPurchaseViewState.PurchaseComplete;

		public bool IsOrderPending => InAppPurchaseState == InAppPurchaseViewState.OrderPending;

		#region ProcessingPaymentSplash
		public string IconCentre { get; } = InAppPurchaseProcessingPaymentStyles.COGS_CENTRE;
		private ITranslatable _headerProcessingPaymentText;
		public ITranslatable HeaderProcessingPaymentText
		{
			get => _headerProcessingPaymentText;
			set { if (Equals(_headerProcessingPaymentText, value)) return; _headerProcessingPaymentText = value; OnPropertyChanged(nameof(HeaderProcessingPaymentText)); }
		}
		private ITranslatable _subHeaderProcessingPaymentText = L._I(Pricing.INAPP_PURCHASE_PROCESSING_PAYMENT_SUBHEADER);
		public ITranslatable SubHeaderProcessingPaymentText
		{
			get => _subHeaderProcessingPaymentText;
			set { if (Equals(_subHeaderProcessingPaymentText, value)) return; _subHeaderProcessingPaymentText = value; OnPropertyChanged(nameof(SubHeaderProcessingPaymentText)); }
		}
		#endregion

		#region OrderFailed
		private ICommand _updateFailedCommand;
		public ICommand UpdateFailedCommand
		{
			get => _updateFailedCommand;
			set { if (Equals(_updateFailedCommand, value)) return; _updateFailedCommand = value; OnPropertyChanged(nameof(UpdateFailedCommand)); }
		}

		/// <summary>
		/// The switch character is passed through a lambda, so the arguments are evaluated whenever
		/// the text is translated.
		/// </summary>
		public ITranslatable HeaderFailedText { get; } =
			L._I(GUI.Pricing.INAPP_PURCHASE_FAILED_HEADER, () => L.Args(SwishTextShape.DefaultSwitchCharacter));
		public ITranslatable SubHeaderFailedText { get; } = L._I(Pricing.INAPP_PURCHASE_FAILED_SUBHEADER);
		public ITranslatable Button1FailedText { get; } = L._I(Pricing.INAPP_PURCHASE_FAILED_BUTTON1);
		public ITranslatable Button2FailedText { get; } = L._I(GUI.Pricing.INAPP_PURCHASE_FAILED_BUTTON2);
		public ITranslatable BottomFailedText { get; } = L._I(Pricing.INAPP_PURCHASE_FAILED_BOTTOM);
		#endregion

		#region PurchaseComplete
		public ITranslatable HeaderCompleteText { get; } =
			L._I(Pricing.INAPP_PURCHASE_COMPLETE_HEADER, () => L.Args(SwishTextShape.DefaultSwitchCharacter));
		/// <summary>
		/// The account email is read once, when the view model is created.
		/// </summary>
		public ITranslatable SubHeaderCompleteText { get; } = L._I(Pricing.INAPP_PURCHASE_COMPLETE_SUBHEADER + ServiceState.Account.Email);
		public ITranslatable OrderCompleteText { get; } = L._I(Pricing.INAPP_PURCHASE_COMPLETE_ORDERNUMBER);
		private string _orderNumberCompleteText;
		/// <summary>
		/// Set only after a successful purchase; two inline line breaks come before the order id.
		/// </summary>
		public string OrderNumberCompleteText
		{
			get => _orderNumberCompleteText;
			set { if (string.Equals(_orderNumberCompleteText, value, StringComparison.Ordinal)) return; _orderNumberCompleteText = value; OnPropertyChanged(nameof(OrderNumberCompleteText)); }
		}
		public ITranslatable HelpCompleteText { get; } = L._I(Pricing.INAPP_PURCHASE_COMPLETE_HELP);
		private ITranslatable _brandCompleteText;
		public ITranslatable BrandCompleteText
		{
			get => _brandCompleteText;
			set { if (Equals(_brandCompleteText, value)) return; _brandCompleteText = value; OnPropertyChanged(nameof(BrandCompleteText)); }
		}
		public ITranslatable DescriptionCompleteText { get; } = L._I(Pricing.MONEY_UP_FRONT);
		public ITranslatable PriceCompleteText { get; } = L._I(Pricing.PRICE);
		private string _realPriceCompleteText;
		public string RealPriceCompleteText
		{
			get => _realPriceCompleteText;
			set { if (string.Equals(_realPriceCompleteText, value, StringComparison.Ordinal)) return; _realPriceCompleteText = value; OnPropertyChanged(nameof(RealPriceCompleteText)); }
		}
		public ITranslatable VATCompleteText { get; } = L._I(Pricing.VAT);
		private string _realVATCompleteText;
		public string RealVATCompleteText
		{
			get => _realVATCompleteText;
			set { if (string.Equals(_realVATCompleteText, value, StringComparison.Ordinal)) return; _realVATCompleteText = value; OnPropertyChanged(nameof(RealVATCompleteText)); }
		}
		public ITranslatable TotalCompleteText { get; } = L._I(Pricing.TOTAL);
		private string _realTotalCompleteText;
		public string RealTotalCompleteText
		{
			get => _realTotalCompleteText;
			set { if (string.Equals(_realTotalCompleteText, value, StringComparison.Ordinal)) return; _realTotalCompleteText = value; OnPropertyChanged(nameof(RealTotalCompleteText)); }
		}
		public ITranslatable ButtonCompleteText { get; } = L._I(Pricing.INAPP_PURCHASE_COMPLETE_BUTTON);
		/// <summary>
		/// Rebuilt on every get. The last argument is the support mail link from the purchase
		/// response, or empty before any response exists.
		/// </summary>
		public ITranslatable HelpDetailCompleteText
		{
			get
			{
				string fmtArg0 = Models.Colours.UNDERLINED_BLUE_TEXT_UNDERLINE_REMOVE;
				string fmtArg1 = InAppPurchaseStyles.EMAIL_SUPPORT_LINK_BEGIN;
				string fmtArg2 = InAppPurchaseStyles.LIVE_CHAT_LINK_BEGIN;
				string fmtArg3 = InAppPurchaseStyles.LIVE_CHAT_LINK_END;
				string fmtArg4 = InAppPurchaseStyles.BOLD_TEXT_END;
				string fmtArg5 = this._purchaseResponse?.SupportMailLinkSafe ?? string.Empty;
				return L._I(Pricing.INAPP_PURCHASE_COMPLETE_HELP_DETAIL, () => L.Args(
					fmtArg0,
					fmtArg1,
					fmtArg2,
					fmtArg3,
					fmtArg4,
					fmtArg5));
			}
		}
		public ICommand EmailCompleteCommand { get; }
		public ICommand LiveChatCompleteCommand { get; }
		public ICommand OKCompleteCommand { get; }

		#endregion

		#region OrderPending
		public ITranslatable SubHeaderPending1Text { get; } = L._I(GUI.Pricing.INAPP_PURCHASE_PENDING_SUBHEADER1);
		public ITranslatable SubHeaderPending2Text { get; } = L._I(InAppPurchaseWindow.OrderPendingSubheaderText);
		public ITranslatable Button1PendingText { get; } = L._I(GUI.Pricing.INAPP_PURCHASE_PENDING_BUTTON1);
		public ITranslatable Button2PendingText { get; } = L._I(Pricing.CONTACT_US);
		public ITranslatable BottomPendingText { get; } = L._I(InAppPurchaseWindow.OrderPendingBottomText);
		private ITranslatable _headerPendingText;
		public ITranslatable HeaderPendingText
		{
			get => _headerPendingText;
			set { if (Equals(_headerPendingText, value)) return; _headerPendingText = value; OnPropertyChanged(nameof(HeaderPendingText)); }
		}
		#endregion

		/// <summary>
		/// Order matters here: _addon must be assigned before GetDisclaimerText(true) runs, because
		/// that call reads Tier, ButtonText and the prices. The pending check comes before
		/// UpdateView, which sets the texts for every state.
		/// </summary>
		public InAppPurchaseViewModel(Addon addon, InAppPurchaseWindow win, IAddonViewModel addonViewModel)
		{
			this._addon = addon;
			this._win = win;
			this._addonViewModel = addonViewModel;

			// Example: with plan code ABC12 the name is the prefix followed by abc12, all
			// lower-case.
			_analyticsViewName = (UIAnalytics.IN_APP_PURCHASE_PREFIX + addon.RealPlanCode).ToLowerInvariant();
			this._agreedTerms = AgreedTerms.CreateWinStandardTerms(UIAnalytics.IN_APP_PURCHASE_CLIENT + addon.RealPlanCode, this.GetDisclaimerText(true));

			#region commands
			// The discount goes in through a lambda so it is formatted again whenever the text is
			// translated.
			DiscountText = L._I(Pricing.INAPP_PURCHASE_DISCOUNT_FMT,
				() => L.Args(this._addon.Discount.ToString()));
			// Consent is preset only for tiers that show no checkbox.
			IsDisclaimerChecked = !TierNeedsCheckBox;
			// The toggle does nothing unless the tier shows a checkbox; otherwise it flips the
			// state and records the check state with a timestamp in the agreed terms.
			ToggleDisclaimerTextAgreedCommand = new RelayCommand((obj) => {
				if (!TierNeedsCheckBox) return;
				IsDisclaimerChecked = !IsDisclaimerChecked;
				_agreedTerms.SetCheckTimestamp(IsDisclaimerChecked);
			});

			BuyCommand = new RelayCommand(Buy);
			NoThankYouCommand = new RelayCommand(NoThankYou);
			UpdateFailedCommand = new RelayCommand(UpdateFailed);
			EmailCompleteCommand = new RelayCommand(DoBilling);
			LiveChatCompleteCommand = new RelayCommand(LiveChatCompleted);
			// Also used by the escape-key action below.
			OKCompleteCommand = new RelayCommand((obj) => _win.Close());

			// Each link command opens the site already logged in, tagged with the view name and
			// the splash origin.
			CancelClickCommand = new RelayCommand(obj => WebLinks.LoginToWebsite(new WebAnalyticsInfo(true, SS_URL.TERMS_CANCEL_RENEW, _analyticsViewName, LinkContext.ComparisonModel), SS_URL_ORIGIN.INAPP_PURCHASE_SPLASH));
			TermsClickCommand = new RelayCommand(obj => WebLinks.LoginToWebsite(new WebAnalyticsInfo(true, SS_URL.TERMS, _analyticsViewName, LinkContext.ComparisonModel), SS_URL_ORIGIN.INAPP_PURCHASE_SPLASH));
			PrivacyPolicyClickCommand = new RelayCommand(obj => WebLinks.LoginToWebsite(new WebAnalyticsInfo(true, SS_URL.PRIVACY_POLICY, _analyticsViewName, LinkContext.ComparisonModel), SS_URL_ORIGIN.INAPP_PURCHASE_SPLASH));
			MyServicesClickCommand = new RelayCommand(obj => WebLinks.LoginToWebsite(new WebAnalyticsInfo(true, SS_URL.MY_SERVICES, _analyticsViewName, LinkContext.ComparisonModel), SS_URL_ORIGIN.INAPP_PURCHASE_SPLASH));
			WithdrawalClickCommand = new RelayCommand(obj => WebLinks.LoginToWebsite(new WebAnalyticsInfo(true, SS_URL.WITHDRAWAL, _analyticsViewName, LinkContext.ComparisonModel), SS_URL_ORIGIN.INAPP_PURCHASE_SPLASH));

			// On a language change, raises change notifications for the translated texts and asks
			// each bullet point to refresh its own strings.
			L.LocaleChanged += (s, e) =>
			{
				OnPropertyChanged(
					nameof(this.DiscountText), nameof(this.RegularText),
					nameof(this.ButtonNoThanksText), nameof(this.HeaderText),
					nameof(this.HeaderProcessingPaymentText), nameof(this.SubHeaderProcessingPaymentText),
					nameof(this.HeaderFailedText), nameof(this.SubHeaderFailedText),
					nameof(this.Button1FailedText), nameof(this.Button2FailedText),
					nameof(this.BottomFailedText), nameof(this.HeaderCompleteText),
					nameof(this.SubHeaderCompleteText), nameof(this.OrderCompleteText),
					nameof(this.HelpCompleteText), nameof(this.DescriptionCompleteText),
					nameof(this.PriceCompleteText), nameof(this.BrandCompleteText),
					nameof(this.VATCompleteText), nameof(this.TotalCompleteText),
					nameof(this.ButtonCompleteText), nameof(this.HeaderPendingText),
					nameof(this.SubHeaderPending1Text), nameof(this.SubHeaderPending2Text),
					nameof(this.Button1PendingText), nameof(this.Button2PendingText),
					nameof(this.BottomPendingText), nameof(this.NowPrice),
					nameof(this.ButtonText));
                this.BulletPoints?.ForEach((p) => p.InvalidateLocale());
            };
			#endregion

			EscapeKeyBehaviour.SetEnableEscapeKey(_win, true);
			EscapeKeyBehaviour.SetEscapeKeyAction(_win, (el) =>
			{
				// Escape is ignored while a payment is in progress, so the window stays open until
				// the IPC call finishes. In any other state it acts like OK and closes the window.
				if (this.IsProcessingPayment) return;
				OKCompleteCommand.Execute(null);
			});

			// Only the state switch matters here; the returned bool is not used.
			this.IsPendingOrder();
			this.UpdateView(this._addon);
		}

		/// <summary>
		/// With true, every markup piece (link runs, bold markers, line break) becomes empty,
		/// giving plain text for the agreed terms; with false it gives inline markup for the view.
		/// Tier 1, tiers 3 and 5, and all other tiers each use a different format.
		/// </summary>
		public string GetDisclaimerText(bool humanReadableNotInlines)
		{
			// In plain mode the whole link run disappears; otherwise the binding sits between the
			// underlined-blue marker and the end marker.
			string defaultUnlinedLinkRunTextPart(string binding) =>
				humanReadableNotInlines ? "" : $@"{Models.Colours.UNDERLINED_BLUE_TEXT_UNDERLINE_REMOVE}{binding}{Models.Colours.BACK_BUTTON_END}";

			// The leading line break is added only in inline mode and only for tiers that show a
			// checkbox.
			string fmtArg0 = humanReadableNotInlines || !TierNeedsCheckBox ? "" : Pricing.INLINE_LINE_BREAK;
			string fmtArg1 = humanReadableNotInlines ? "" : Models.Colours.BOLD_TEXT_BLACK;
			string fmtArg2 = humanReadableNotInlines ? "" : InAppPurchaseStyles.BOLD_TEXT_END;
			// Dividing by 100.0 gives a fraction: a discount of 30 becomes 0.3.
			double fmtArg6 = this._addon.Discount / 100.0;
			if (this.Tier == 1)
			{
				// Tier 1 passes three link runs (terms summary, terms of use, cancel/renew), and a
				// bold end followed by a new bold start separates the sections.
				return L._(Pricing.INAPP_PURCHASE_DISCLAIMER_TIER1_FMT, 
					fmtArg0, fmtArg1, ButtonText.Translation, defaultUnlinedLinkRunTextPart($"{CompanyIdentifier.TERMS_SUMMARY_URL}"), fmtArg2 + fmtArg1,
					fmtArg6,
					_addon.TermAdjectiveText.Translation, RegularPrice, defaultUnlinedLinkRunTextPart($"{CompanyIdentifier.TERMS_OF_USE_URL}"), defaultUnlinedLinkRunTextPart($"{CompanyIdentifier.TERMS_CANCEL_RENEW_URL}"), fmtArg2);
			}
			else if (this.Tier == 5 || this.Tier == 3)
			{
				// Tiers 3 and 5 state the current price, term noun, add-on name and regular price,
				// with no link runs.
				return L._(Pricing.INAPP_PURCHASE_DISCLAIMER_TIER35_TERMS_FMT,
					fmtArg0, fmtArg1, NowPrice,
					_addon.TermNounText.Translation, _addon.UIName.Translation, RegularPrice,
					ButtonText.Translation, fmtArg2
					);
			}

			// Same layout as tier 1, except that a bold end and restart stands where the
			// cancel/renew link would be.
			return L._(Pricing.INAPP_PURCHASE_DISCLAIMER_TIER1_FMT_DEFAULT,
				fmtArg0, fmtArg1, ButtonText.Translation, defaultUnlinedLinkRunTextPart($"{CompanyIdentifier.TERMS_SUMMARY_URL}"), fmtArg2 + fmtArg1,
				fmtArg6,
				_addon.TermAdjectiveText.Translation, RegularPrice, defaultUnlinedLinkRunTextPart($"{CompanyIdentifier.TERMS_OF_USE_URL}"), fmtArg2 + fmtArg1, fmtArg2);
		}

		/// <summary>
		/// The plan code decides the branding: VPN plan codes use the VPN brand display name and
		/// its feature texts, and all others use the identity brand name and the generic feature
		/// texts. The brand name is read from config through a lambda each time a text is
		/// translated.
		/// </summary>
		private void UpdateView(Addon addon)
		{
			if (DorveNia.Api.PlanCodes.IsVpnPlanCode(addon.RealPlanCode))
			{
				HeaderText = L._I(Pricing.INAPP_PURCHASE_HEADER_DOUBLE_FMT,
					() => L.Args(Loadable<Config>.Instance.VpnBrandDisplayName));
				HeaderProcessingPaymentText = L._I(Pricing.INAPP_PURCHASE_PROCESSING_PAYMENT_HEADER,
					() => L.Args(Loadable<Config>.Instance.VpnBrandDisplayName));
				BrandCompleteText = L._I(Brand.Pricing.BRAND_NAME,
					() => L.Args(Loadable<Config>.Instance.VpnBrandDisplayName));
				HeaderPendingText = L._I(Pricing.INAPP_PURCHASE_PENDING_HEADER,
					() => L.Args(Loadable<Config>.Instance.VpnBrandDisplayName, SwishTextShape.DefaultSwitchCharacter));

				// Three bullet points, each built from a feature key, an empty translatable and
				// the tier-specific feature text.
				BulletPoints = new List<BulletPointInfo>
				{
					new(GUI.Pricing.INAPP_PURCHASE_FEATURE1, string.Empty.WrapAsTranslatable(), L._I(Pricing.INAPP_PURCHASE_FEATURE1_TIER_1_2)),
					new(GUI.Pricing.INAPP_PURCHASE_FEATURE2, string.Empty.WrapAsTranslatable(), L._I(Pricing.INAPP_PURCHASE_FEATURE2_TIER_1_2)),
					new(GUI.Pricing.INAPP_PURCHASE_FEATURE3, string.Empty.WrapAsTranslatable(), L._I(Pricing.INAPP_PURCHASE_FEATURE3_TIER_1_2)),
				};
			}
			else
            {
                HeaderText = L._I(Pricing.INAPP_PURCHASE_HEADER_DOUBLE_FMT,
                    () => L.Args(Loadable<Config>.Instance.IdentityBrandDisplayName));
                HeaderProcessingPaymentText = L._I(Pricing.INAPP_PURCHASE_PROCESSING_PAYMENT_HEADER,
                    () => L.Args(Loadable<Config>.Instance.IdentityBrandDisplayName));
                BrandCompleteText = L._I(Brand.Pricing.BRAND_NAME,
                    () => L.Args(Loadable<Config>.Instance.IdentityBrandDisplayName));
				HeaderPendingText = L._I(Pricing.INAPP_PURCHASE_PENDING_HEADER,
					() => L.Args(Loadable<Config>.Instance.IdentityBrandDisplayName, SwishTextShape.DefaultSwitchCharacter));

				BulletPoints = new List<BulletPointInfo>
				{
					new(Pricing.INAPP_PURCHASE_FEATURE1_GENERIC, string.Empty.WrapAsTranslatable(), L._I(Pricing.INAPP_PURCHASE_FEATURE1_TIER_1_2_GENERIC)),
					new(Pricing.INAPP_PURCHASE_FEATURE2_GENERIC, string.Empty.WrapAsTranslatable(), L._I(Pricing.INAPP_PURCHASE_FEATURE2_TIER_1_2_GENERIC)),
					new(Pricing.INAPP_PURCHASE_FEATURE3_GENERIC, string.Empty.WrapAsTranslatable(), L._I(Pricing.INAPP_PURCHASE_FEATURE3_TIER_1_2_GENERIC)),
				};

			}
		}

		/// <summary>
		/// Finds this add-on's order timestamp by case-insensitive key match. With no match,
		/// FirstOrDefault yields the default pair, whose numeric Value fails the check. Example: an
		/// order 10 hours ago is within now minus 24 hours, so the state becomes OrderPending; an
		/// order 30 hours ago returns false and the view stays on Splash.
		/// </summary>
		private bool IsPendingOrder()
		{
			if (ServiceState.UIState.AddonOrderedTimestampsUtc.FirstOrDefault(p => p.Key.Equals(this._addon.AddonKey, StringComparison.OrdinalIgnoreCase)).Value >= DateTime.UtcNow.AddHours(-24).ToUnixTimestamp()) // allow for 24 hours delay before prompting
			{
				InAppPurchaseState = InAppPurchaseViewState.OrderPending;
				return true;
			}
			return false;
		}


		#region Commands
		private void DoBilling(object parameter = null)
		{
			try
			{
				// Before any purchase response, only the prefix is passed to the shell.
				Utilizr.Shell.Exec(InAppPurchaseWindow.EmailSupportLinkPrefix + this._purchaseResponse?.SupportMailLinkSafe);
			}
			catch (Exception ex)
			{
				// If the shell launch throws, the error is logged and the contact-support page is
				// opened instead.
				Log.Exception(ex);
				WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.CONTACT_SUPPORT, _analyticsViewName, LinkContext.EmailSupport), SS_URL_ORIGIN.INAPP_PURCHASE_SUCCESS);
			}
		}

		private void LiveChatCompleted(object parameter = null)
		{
			WebLinks.LoginToWebsiteAsync(new(true, SS_URL.CONTACT_SUPPORT, _analyticsViewName, LinkContext.LiveChat), SS_URL_ORIGIN.INAPP_PURCHASE_SUCCESS);
		}

		private void UpdateFailed(object parameter = null)
		{
			// Takes the user to the auto-renewal management page to update payment details, with
			// the failed-order origin.
			WebLinks.LoginToWebsiteAsync(new(true, SS_URL.MANAGE_AUTO_RENEWAL, _analyticsViewName, LinkContext.UpdatePaymentDetails), SS_URL_ORIGIN.INAPP_PURCHASE_FAILED);
		}

		private void NoThankYou(object parameter = null)
		{
			_win.Close();
		}

		private void Buy(object parameter = null)
		{
			this.StartBuy(this._addon);
		}

		/// <summary>
		/// Runs as async void from Buy, so nothing awaits it. The try block catches failures of the
		/// IPC call and of the dispatcher hand-off, and the state is set to ProcessingPayment
		/// before the first await. The same props dictionary tags every metric for this attempt,
		/// and the feature-setup event is sent with false now and with true on success.
		/// </summary>
		private async void StartBuy(Addon addon)
		{
			InAppPurchaseState = InAppPurchaseViewState.ProcessingPayment;

			var props = new Dictionary<string, object> { {AnalyticsConstants.Property.PLAN_CODE, _addon.RealPlanCode} };

			var featureName = AnalyticsConstants.Feature.ADDON_PURCHASE;
			MetricGeezer.Send(p => p.OnFeatureSetup(AnalyticsConstants.Category.USER_INTERFACE, featureName, false, props));
			
			try
			{
				this._purchaseResponse = await IpcClients.InvokeAsync<SSAppClient, AddonPurchaseResponse>(async (ssAppClient) =>
				{
					// Called inside the IPC callback, right before the request is built, so the
					// deltas stored in the terms reflect the moment of sending.
					this._agreedTerms.SetDeltas();
					var request = new AddonPurchaseRequest()
					{
						PlanCode = addon.RealPlanCode,
						AgreedTerms = this._agreedTerms
					};
					return await ssAppClient.PurchaseAddonAsync(request);
				});

				// State and receipt texts are bound to the view, so they are updated on the
				// application dispatcher.
				DispatcherEx.SafeInvoke(Application.Current.Dispatcher, () =>
				{
					this.OnPropertyChanged(nameof(this.NowPrice));
					// Success needs both a reply and a true Result; a null reply counts as failure
					// and sends the error metric.
					if (this._purchaseResponse != null && this._purchaseResponse.Result)
					{
						// Each receipt amount is the currency symbol followed by the amount
						// formatted with the suffix format.
						RealVATCompleteText = this._addon.CurrencySymbol + string.Format(GUI.Pricing.FORMAT_DOLLAR_AMOUNT_WITH_SUFFIX, this._purchaseResponse.Vat);
						RealTotalCompleteText = this._addon.CurrencySymbol + string.Format(GUI.Pricing.FORMAT_DOLLAR_AMOUNT_WITH_SUFFIX, this._purchaseResponse.TotalPrice);
						RealPriceCompleteText = this._addon.CurrencySymbol + string.Format(GUI.Pricing.FORMAT_DOLLAR_AMOUNT_WITH_SUFFIX, this._purchaseResponse.Price);
						OrderNumberCompleteText = $"{Pricing.INLINE_LINE_BREAK}{Pricing.INLINE_LINE_BREAK}{this._purchaseResponse.OrderId}";
						InAppPurchaseState = InAppPurchaseViewState.PurchaseComplete;
						// Called only after the state has moved to PurchaseComplete.
						_addonViewModel.SuccessfulAddonPurchaseHook();

						MetricGeezer.Send(p =>
							p.OnBillingPurchase(AnalyticsConstants.Category.BILLING, AnalyticsConstants.Label.Button.USER_PURCHASE_ADDON, props));

						MetricGeezer.Send(p => p.OnFeatureSetup(AnalyticsConstants.Category.USER_INTERFACE, featureName, true, props));

					}
					else
					{
						InAppPurchaseState = InAppPurchaseViewState.OrderFailed;

						MetricGeezer.Send(p => p.OnInternalFeatureError(AnalyticsConstants.Category.DEBUG, featureName, AnalyticsConstants.Label.Failure.REQUEST_FAILED, props));

					}
				}, DispatcherPriority.Normal);
			}
			catch (Exception ex)
			{
				// The exception is logged, the failed state is set on the dispatcher, and the
				// error metric is sent from the current context.
				Log.Exception(LogCat, ex);
				DispatcherEx.SafeInvoke(Application.Current.Dispatcher, () =>
				{
					InAppPurchaseState = InAppPurchaseViewState.OrderFailed;
				}, DispatcherPriority.Normal);

				MetricGeezer.Send(p => 
					p.OnInternalFeatureError(AnalyticsConstants.Category.DEBUG, featureName, AnalyticsConstants.Label.Failure.REQUEST_FAILED, props));

			}
		}
		#endregion
	}
}
