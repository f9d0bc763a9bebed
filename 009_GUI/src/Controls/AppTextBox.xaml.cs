/*
 * A WPF user control that puts a plain TextBox and a PasswordBox behind one set of dependency
 * properties, with IsPassword choosing which one is in use. Edits in the inner controls flow into
 * SetShowWatermark, which drives the watermark and the password-reveal toggle, and then out to
 * consumers through Password, TextChanged and PasswordChanged. Enter runs Command, Escape restores
 * the text captured by SetLastValue, and losing focus runs LostFocusCommand. Computed properties
 * such as ValidatedBorderBrush and HighlightBorderCornerRadius are not dependency properties, so
 * each setter or callback that changes one of their inputs raises PropertyChanged for them by
 * name. A Validater assigned to InputValidater pushes error state in through its events.
 */
using GUI.ViewModel;
using System;
using System.ComponentModel;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Controls;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Validation;

namespace GUI.Controls
{
    public partial class AppTextBox : UserControl, INotifyPropertyChanged
    {
        #region Dependency Properties
        /// <summary>
        /// Bindings and XAML write this dependency property directly and skip the CLR setter below,
        /// so the setter's PropertyChanged call only runs when code assigns Text.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(AppTextBox), new PropertyMetadata(null));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                if (Equals(Text, value))
                    return;
                // SetCurrentValue changes the value without replacing a binding placed on Text, so
                // a two-way binding keeps working after code writes here.
                SetCurrentValue(TextProperty, value);
                OnPropertyChanged(nameof(Text));
            }
        }

        public static readonly DependencyProperty TextPaddingProperty = DependencyProperty.Register(nameof(TextPadding), typeof(Thickness), typeof(AppTextBox), new PropertyMetadata(new Thickness(0)));

        public Thickness TextPadding
        {
            get { return (Thickness)GetValue(TextPaddingProperty); }
            set
            {
                if (TextPadding == value)
                    return;
                SetValue(TextPaddingProperty, value);
                OnPropertyChanged(nameof(TextPadding));
            }
        }

        /// <summary>
        /// The static callback pushes a new SecureString into the inner controls. The instance
        /// OnPasswordChanged() overload only raises the PasswordChanged event.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register(nameof(Password), typeof(SecureString), typeof(AppTextBox), new PropertyMetadata(null, OnPasswordChanged));
        /// <summary>
        /// Starts true so an empty control shows its watermark before any input has been seen.
        /// </summary>
        private bool _showWatermark = true;

        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Every guard here returns silently: a null new value is skipped, so clearing goes
            // through ClearPasswordNow or ClearCommand instead.
            if (!(d is AppTextBox appTextBox))
                return;

            if (!(e.NewValue is SecureString newSecurePassword))
                return;

            // The inner controls come from named XAML elements; if they are not resolved yet the
            // value stays only in the property.
            if (appTextBox.PasswordBox == null || appTextBox.SecureTextBlock == null)
                return;

            // UpdatePassword writes the same instance back with SetCurrentValue; an unchanged
            // value raises no callback, so this does not recurse.
            appTextBox.UpdatePassword(newSecurePassword);
        }

        public SecureString Password
        {
            get { return (SecureString)GetValue(PasswordProperty); }
            set
            {
                if (Equals(Password, value))
                    return;

                // SetCurrentValue fires the static callback first, so the inner controls are
                // updated before PasswordChanged and PropertyChanged are raised.
                SetCurrentValue(PasswordProperty, value);

                OnPasswordChanged();
                OnPropertyChanged(nameof(Password));
            }
        }

        /// <summary>
        /// When true, UpdatePassword copies the SecureString into the inner PasswordBox as a plain
        /// string. When false, a Password set from outside reaches only SecureTextBlock and leaves
        /// the PasswordBox as typed.
        /// </summary>
        public static readonly DependencyProperty AllowInsecureSetProperty = DependencyProperty.Register(nameof(AllowInsecureSet), typeof(bool), typeof(AppTextBox), new PropertyMetadata(false));

        public bool AllowInsecureSet
        {
            get { return (bool)GetValue(AllowInsecureSetProperty); }
            set
            {
                if (AllowInsecureSet == value)
                    return;

                SetValue(AllowInsecureSetProperty, value);
                OnPropertyChanged(nameof(AllowInsecureSet));
            }
        }

        public static readonly DependencyProperty WatermarkTextProperty = DependencyProperty.Register(nameof(WatermarkText), typeof(string), typeof(AppTextBox), new PropertyMetadata(default(string)));

        public string WatermarkText
        {
            get { return (string)GetValue(WatermarkTextProperty); }
            set
            {
                if (string.Equals(WatermarkText, value, StringComparison.Ordinal))
                    return;

                SetValue(WatermarkTextProperty, value);
                OnPropertyChanged(nameof(WatermarkText));
            }
        }

        /// <summary>
        /// The default brush is created once at registration and shared by every instance that does
        /// not set its own.
        /// </summary>
        public static readonly DependencyProperty WatermarkTextBrushProperty = DependencyProperty.Register(nameof(WatermarkTextBrush), typeof(Brush), typeof(AppTextBox), new PropertyMetadata(new SolidColorBrush(Colors.LightGray)));

        public Brush WatermarkTextBrush
        {
            get { return (Brush)GetValue(WatermarkTextBrushProperty); }
            set
            {
                if (Equals(WatermarkTextBrush, value))
                    return;

                SetValue(WatermarkTextBrushProperty, value);
                OnPropertyChanged(nameof(WatermarkTextBrush));
            }
        }

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(nameof(Icon), typeof(string), typeof(AppTextBox), new PropertyMetadata(default(string)));

        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set
            {
                if (string.Equals(Icon, value, StringComparison.Ordinal))
                    return;

                SetValue(IconProperty, value);
                OnPropertyChanged(nameof(Icon));
            }
        }

        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register(nameof(TextWrapping), typeof(TextWrapping), typeof(AppTextBox), new PropertyMetadata(TextWrapping.NoWrap));

        public TextWrapping TextWrapping
        {
            get { return (TextWrapping)GetValue(TextWrappingProperty); }
            set
            {
                if (TextWrapping == value)
                    return;

                SetValue(TextWrappingProperty, value);
                OnPropertyChanged(nameof(TextWrapping));
            }
        }

        /// <summary>
        /// The callback refreshes the two combined focus-border flags for writers that bypass the
        /// setter, such as bindings.
        /// </summary>
        public static readonly DependencyProperty IsPasswordProperty = DependencyProperty.Register(nameof(IsPassword), typeof(bool), typeof(AppTextBox), new PropertyMetadata(false, OnIsPasswordChanged));

        private static void OnIsPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is AppTextBox appTextBox))
                return;

            appTextBox.UpdateHasFocusBorderProperties();
        }

        public bool IsPassword
        {
            get { return (bool)GetValue(IsPasswordProperty); }
            set
            {
                if (IsPassword == value)
                    return;
                SetCurrentValue(IsPasswordProperty, value);
                OnPropertyChanged(nameof(HasFocusBorderAndIsTextBox), nameof(HasFocusBorderAndIsPassword));
                OnPropertyChanged(nameof(IsPassword));
            }
        }

        /// <summary>
        /// Acts as a one-shot trigger: setting it true clears the password, and the callback resets
        /// it to false so it can fire again.
        /// </summary>
        public static readonly DependencyProperty ClearPasswordNowProperty = DependencyProperty.Register(nameof(ClearPasswordNow), typeof(bool), typeof(AppTextBox), new PropertyMetadata(false, OnClearPasswordNowChanged));

        private static void OnClearPasswordNowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (d is AppTextBox appTextBox)
                {
                    // The PasswordBox and SecureTextBlock are cleared directly. Setting Password to null below goes
                    // through OnPasswordChanged, which ignores null values.
                    appTextBox.PasswordBox?.Clear();
                    appTextBox.SecureTextBlock?.UpdateText(null);
                    // Resetting to false re-enters this callback, where the outer check on
                    // NewValue ignores it.
                    appTextBox.SetCurrentValue(ClearPasswordNowProperty, false);
                    appTextBox.SetCurrentValue(PasswordProperty, null);
                    // Password is null by now, so in password mode the watermark shows again and
                    // the reveal toggle hides.
                    appTextBox.SetShowWatermark(appTextBox.Text, appTextBox.Password);
                }
            }
        }

        public bool ClearPasswordNow
        {
            get { return (bool)GetValue(ClearPasswordNowProperty); }
            set
            {
                if (ClearPasswordNow == value)
                    return;

                SetValue(ClearPasswordNowProperty, value);
                OnPropertyChanged(nameof(ClearPasswordNow));
            }
        }

        /// <summary>
        /// Executed from PreformCommand when Enter is released in the text box or the password box,
        /// and only when CanExecute returns true.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(AppTextBox), new PropertyMetadata(default(ICommand)));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set
            {
                if (Equals(Command, value))
                    return;

                SetValue(CommandProperty, value);
                OnPropertyChanged(nameof(Command));
            }
        }

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            nameof(CommandParameter), typeof(object), typeof(AppTextBox), new PropertyMetadata(default(object)));

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set
            {
                if (Equals(CommandParameter, value))
                    return;
                SetValue(CommandParameterProperty, value);
                OnPropertyChanged(nameof(CommandParameter));
            }
        }

        /// <summary>
        /// Executed by HandleLostFocus, which is reached from the control's LostFocus and
        /// LostKeyboardFocus and from the password box's own lost-focus handler, so one focus
        /// change can run it more than once.
        /// </summary>
        public static readonly DependencyProperty LostFocusCommandProperty = DependencyProperty.Register(nameof(LostFocusCommand), typeof(ICommand), typeof(AppTextBox), new PropertyMetadata(default(ICommand)));

        public ICommand LostFocusCommand
        {
            get { return (ICommand)GetValue(LostFocusCommandProperty); }
            set
            {
                if (Equals(LostFocusCommand, value))
                    return;

                SetValue(LostFocusCommandProperty, value);
                OnPropertyChanged(nameof(LostFocusCommand));
            }
        }

        public static readonly DependencyProperty LostFocusCommandParameterProperty = DependencyProperty.Register(
            nameof(LostFocusCommandParameter), typeof(object), typeof(AppTextBox), new PropertyMetadata(default(object)));

        public object LostFocusCommandParameter
        {
            get { return GetValue(LostFocusCommandParameterProperty); }
            set
            {
                if (Equals(LostFocusCommandParameter, value))
                    return;
                SetValue(LostFocusCommandParameterProperty, value);
                OnPropertyChanged(nameof(LostFocusCommandParameter));
            }
        }

        /// <summary>
        /// Defaults to true. Its callback refreshes HasFocusBorderAndIsTextBox and
        /// HasFocusBorderAndIsPassword.
        /// </summary>
        public static readonly DependencyProperty HasFocusBorderProperty = DependencyProperty.Register(nameof(HasFocusBorder), typeof(bool), typeof(AppTextBox), new PropertyMetadata(true, OnHasFocusBorderChanged));

        private static void OnHasFocusBorderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is AppTextBox appTextBox))
                return;

            appTextBox.UpdateHasFocusBorderProperties();
        }

        public bool HasFocusBorder
        {
            get { return (bool)GetValue(HasFocusBorderProperty); }
            set
            {
                if (HasFocusBorder == value)
                    return;
                SetValue(HasFocusBorderProperty, value);
                OnPropertyChanged(nameof(HasFocusBorderAndIsTextBox), nameof(HasFocusBorderAndIsPassword));

                OnPropertyChanged(nameof(HasFocusBorder));
            }
        }

        /// <summary>
        /// The default of 15 only holds while HasCustomCornerRadius is true. Otherwise
        /// RecalculateCornerRadius replaces it with half the control's height.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(AppTextBox), new PropertyMetadata(new CornerRadius(15)));

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set
            {
                if (CornerRadius == value)
                    return;
                SetValue(CornerRadiusProperty, value);
                // HighlightBorderCornerRadius is computed from CornerRadius, so its binding has to
                // be told to re-read.
                OnPropertyChanged(nameof(HighlightBorderCornerRadius));
                OnPropertyChanged(nameof(CornerRadius));
            }
        }

        /// <summary>
        /// Defaults to true, which keeps CornerRadius as set. Switching it to false lets the radius
        /// follow the height.
        /// </summary>
        public static readonly DependencyProperty HasCustomCornerRadiusProperty = DependencyProperty.Register(nameof(HasCustomCornerRadius), typeof(bool), typeof(AppTextBox), new PropertyMetadata(true, OnHasCustomCornerRadiusChanged));

        private static void OnHasCustomCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is AppTextBox appTextBox))
                return;

            // Runs at once so the switch takes effect without waiting for a size change.
            RecalculateCornerRadius(appTextBox);
        }

        public bool HasCustomCornerRadius
        {
            get { return (bool)GetValue(HasCustomCornerRadiusProperty); }
            set
            {
                if (HasCustomCornerRadius == value)
                    return;
                SetValue(HasCustomCornerRadiusProperty, value);
                OnPropertyChanged(nameof(HasCustomCornerRadius));
            }
        }

        /// <summary>
        /// Used in place of AppTextBoxBackground by ValidatedBackgroundBrush while
        /// HasValidationError is true.
        /// </summary>
        public static readonly DependencyProperty ErrorBackgroundBrushProperty = DependencyProperty.Register(
            nameof(ErrorBackgroundBrush), typeof(Brush), typeof(AppTextBox), new PropertyMetadata(default(Brush)));

        public Brush ErrorBackgroundBrush
        {
            get { return (Brush)GetValue(ErrorBackgroundBrushProperty); }
            set
            {
                if (Equals(ErrorBackgroundBrush, value))
                    return;
                SetValue(ErrorBackgroundBrushProperty, value);
                OnPropertyChanged(nameof(ValidatedBackgroundBrush), nameof(ErrorBackgroundBrush));
            }
        }

        /// <summary>
        /// Used in place of BorderBrush by ValidatedBorderBrush while HasValidationError is true.
        /// </summary>
        public static readonly DependencyProperty ErrorBorderBrushProperty = DependencyProperty.Register(
            nameof(ErrorBorderBrush), typeof(Brush), typeof(AppTextBox), new PropertyMetadata(default(Brush)));

        public Brush ErrorBorderBrush
        {
            get { return (Brush)GetValue(ErrorBorderBrushProperty); }
            set
            {
                if (Equals(ErrorBorderBrush, value))
                    return;
                SetValue(ErrorBorderBrushProperty, value);
                OnPropertyChanged(nameof(ValidatedBorderBrush), nameof(ErrorBorderBrush));
            }
        }

        /// <summary>
        /// Used in place of Foreground by ValidatedForegroundBrush while HasValidationError is
        /// true.
        /// </summary>
        public static readonly DependencyProperty ErrorForegroundBrushProperty = DependencyProperty.Register(
            nameof(ErrorForegroundBrush), typeof(Brush), typeof(AppTextBox), new PropertyMetadata(default(Brush)));

        public Brush ErrorForegroundBrush
        {
            get { return (Brush)GetValue(ErrorForegroundBrushProperty); }
            set
            {
                if (Equals(ErrorForegroundBrush, value))
                    return;
                SetValue(ErrorForegroundBrushProperty, value);
                OnPropertyChanged(nameof(ValidatedForegroundBrush), nameof(ErrorForegroundBrush));
            }
        }

        /// <summary>
        /// The callback moves this control's handlers from the old Validater to the new one.
        /// </summary>
        public static readonly DependencyProperty InputValidaterProperty = DependencyProperty.Register(
            nameof(InputValidater), typeof(Validater), typeof(AppTextBox), new PropertyMetadata(null, OnInputValidaterChanged));

        private static void OnInputValidaterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is AppTextBox appTextBox))
                return;

            // Unsubscribing first means a replaced Validater no longer sets this control's error
            // state and no longer holds a reference to it through its events.
            if (e.OldValue is Validater oldValidater)
            {
                oldValidater.ClearErrorRequest -= appTextBox.ClearErrorRequest;
                oldValidater.Validated -= appTextBox.ValidationRequested;
            }

            if (e.NewValue is Validater newValidater)
            {
                newValidater.ClearErrorRequest += appTextBox.ClearErrorRequest;
                newValidater.Validated += appTextBox.ValidationRequested;
            }
        }

        public Validater InputValidater
        {
            get { return (Validater)GetValue(InputValidaterProperty); }
            set
            {
                if (Equals(InputValidater, value))
                    return;
                SetValue(InputValidaterProperty, value);
                OnPropertyChanged(nameof(InputValidater));
            }
        }

        /// <summary>
        /// ClearErrorRequest and ValidationRequested write through SetCurrentValue and skip the
        /// setter. This callback is what makes the Validated brushes refresh in that case.
        /// </summary>
        public static readonly DependencyProperty HasValidationErrorProperty = DependencyProperty.Register(
            nameof(HasValidationError), typeof(bool), typeof(AppTextBox), new PropertyMetadata(false, OnHasValidationErrorChanged));

        private static void OnHasValidationErrorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is AppTextBox appTextBox))
                return;

            appTextBox.OnPropertyChanged(
                nameof(ValidatedBorderBrush),
                nameof(ValidatedBackgroundBrush),
                nameof(ValidatedForegroundBrush)
            );
        }

        public bool HasValidationError
        {
            get { return (bool)GetValue(HasValidationErrorProperty); }
            set
            {
                if (HasValidationError == value)
                    return;
                SetValue(HasValidationErrorProperty, value);
                OnPropertyChanged(
                    nameof(ValidatedBorderBrush),
                    nameof(ValidatedBackgroundBrush),
                    nameof(ValidatedForegroundBrush),
                    nameof(HasValidationError));
            }
        }

        /// <summary>
        /// Filled by ValidationRequested from the validation result's messages.
        /// </summary>
        public static readonly DependencyProperty ValidationMessageProperty = DependencyProperty.Register(
            nameof(ValidationMessage), typeof(ITranslatable), typeof(AppTextBox), new PropertyMetadata(default(ITranslatable)));

        public ITranslatable ValidationMessage
        {
            get { return (ITranslatable)GetValue(ValidationMessageProperty); }
            set
            {
                if (Equals(ValidationMessage, value))
                    return;
                SetValue(ValidationMessageProperty, value);
                OnPropertyChanged(nameof(ValidationMessage));
            }
        }

        /// <summary>
        /// Combined with the global caps-lock state in IsCapsLockOnAndShouldShow.
        /// </summary>
        public static readonly DependencyProperty ShowCapsLockWarningProperty = DependencyProperty.Register(
            nameof(ShowCapsLockWarning), typeof(bool), typeof(AppTextBox), new PropertyMetadata(false));

        public bool ShowCapsLockWarning
        {
            get { return (bool)GetValue(ShowCapsLockWarningProperty); }
            set
            {
                if (ShowCapsLockWarning == value)
                    return;
                SetValue(ShowCapsLockWarningProperty, value);
                OnPropertyChanged(nameof(IsCapsLockOnAndShouldShow));
                OnPropertyChanged(nameof(ShowCapsLockWarning));
            }
        }

        /// <summary>
        /// The default translatable is built once when the type initializes and is shared.
        /// L_LocaleChanged re-raises CapsLockMessage so bindings fetch the text in the new locale.
        /// </summary>
        public static readonly DependencyProperty CapsLockMessageProperty = DependencyProperty.Register(
            nameof(CapsLockMessage), typeof(ITranslatable), typeof(AppTextBox), new PropertyMetadata(L._I("CAPS LOCK")));

        public ITranslatable CapsLockMessage
        {
            get { return (ITranslatable)GetValue(CapsLockMessageProperty); }
            set
            {
                if (Equals(CapsLockMessage, value))
                    return;
                SetValue(CapsLockMessageProperty, value);
                OnPropertyChanged(nameof(CapsLockMessage));
            }
        }

        /// <summary>
        /// Used as the fill when there is no validation error. The constructor forces the inherited
        /// Background to transparent.
        /// </summary>
        public static readonly DependencyProperty AppTextBoxBackgroundProperty = DependencyProperty.Register(
            nameof(AppTextBoxBackground), typeof(Brush), typeof(AppTextBox), new PropertyMetadata(default(Brush)));

        public Brush AppTextBoxBackground
        {
            get { return (Brush)GetValue(AppTextBoxBackgroundProperty); }
            set
            {
                if (Equals(AppTextBoxBackground, value))
                    return;
                SetValue(AppTextBoxBackgroundProperty, value);
                OnPropertyChanged(nameof(ValidatedBackgroundBrush), nameof(AppTextBoxBackground));
            }
        }

        /// <summary>
        /// Flipped by TogglePasswordViewableCommand.
        /// </summary>
        public static readonly DependencyProperty IsPasswordViewableProperty = DependencyProperty.Register(
            nameof(IsPasswordViewable), typeof(bool), typeof(AppTextBox), new PropertyMetadata(false));

        public bool IsPasswordViewable
        {
            get { return (bool)GetValue(IsPasswordViewableProperty); }
            set
            {
                if (IsPasswordViewable == value)
                    return;
                SetValue(IsPasswordViewableProperty, value);
                OnPropertyChanged(nameof(IsPasswordViewable));
            }
        }

        /// <summary>
        /// Its callback is the only place AppTextBox_Loaded is attached. The theme refresh on load,
        /// and the re-apply of a preset password under AllowInsecureSet, only happen while this is
        /// true.
        /// </summary>
        public static readonly DependencyProperty ListenForThemeChangeProperty = DependencyProperty.Register(
            nameof(ListenForThemeChange), typeof(bool), typeof(AppTextBox), new PropertyMetadata(false, OnListenForThemeChangeChanged));

        private static void OnListenForThemeChangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is AppTextBox appTextBox))
                return;

            if (!(e.NewValue is bool listenForThemeChange))
                return;
            // The callback runs only on an actual value change, so handlers are never added twice
            // by setting true twice.
            appTextBox.UpdateThemeListenState(listenForThemeChange);
        }

        public bool ListenForThemeChange
        {
            get { return (bool)GetValue(ListenForThemeChangeProperty); }
            set
            {
                if (ListenForThemeChange == value)
                    return;
                SetValue(ListenForThemeChangeProperty, value);
                OnPropertyChanged(nameof(ListenForThemeChange));
            }
        }

        #endregion

        #region "HasFocusBorderAndIsTextBox" property 

        /// <summary>
        /// Refreshed by the IsPassword and HasFocusBorder setters and callbacks, since it has no
        /// change notification of its own.
        /// </summary>
        public bool HasFocusBorderAndIsTextBox => HasFocusBorder && !IsPassword;

        #endregion

        #region "HasFocusBorderAndIsPassword" property 

        public bool HasFocusBorderAndIsPassword => HasFocusBorder && IsPassword;

        #endregion

        #region "ShowWatermark" property 

        /// <summary>
        /// Plain property for bindings. This class writes it only through SetShowWatermark.
        /// </summary>
        public bool ShowWatermark
        {
            get => _showWatermark;
            set
            {
                if (_showWatermark == value)
                    return;

                _showWatermark = value;
                OnPropertyChanged(nameof(ShowWatermark));
            }
        }

        #endregion

        #region "ShowPasswordVisibleToggle" property 

        /// <summary>
        /// Written by SetShowWatermark. It is true only in password mode with a non-empty password.
        /// </summary>
        private bool _showPasswordVisibleToggle = false;
        public bool ShowPasswordVisibleToggle
        {
            get 
            {
                return _showPasswordVisibleToggle;
            }
            set 
            {
                if (_showPasswordVisibleToggle == value)
                    return;

                _showPasswordVisibleToggle = value;
                OnPropertyChanged(nameof(ShowPasswordVisibleToggle));
            }
        }

        #endregion

        #region "ShowClearButton" property 

        private bool _showClearButton = false;

        public bool ShowClearButton
        {
            get 
            {
                return _showClearButton;
            }
            set 
            {
                if (_showClearButton == value)
                    return;

                _showClearButton = value;
                OnPropertyChanged(nameof(ShowClearButton));
            }
        }

        #endregion

        #region "TogglePasswordViewableCommand" property 

        /// <summary>
        /// Assigned once in the constructor.
        /// </summary>
        public ICommand TogglePasswordViewableCommand { get; }


        #endregion

        #region "ClearCommand" property 

        public ICommand ClearCommand { get; }

        #endregion

        #region "FocusOnLoaded" property 

        /// <summary>
        /// Read only in the Loaded handler. Because it is not a dependency property, it has to be
        /// set before the control loads.
        /// </summary>
        private bool _focusOnLoaded = false;
        public bool FocusOnLoaded
        {
            get 
            {
                return _focusOnLoaded;
            }
            set 
            {
                if (_focusOnLoaded == value)
                    return;

                _focusOnLoaded = value;
                OnPropertyChanged(nameof(FocusOnLoaded));
            }
        }

        #endregion

        #region "HighlightBorderCornerRadius" property 

        /// <summary>
        /// Shrinks each corner by the focus border's inset so the inner border stays concentric
        /// with the outer one. Example: CornerRadius 15 with a FocusBorder margin of Left 2 and
        /// Right 3 gives 13, 12, 12, 13. Top and bottom margins are not used.
        /// </summary>
        public CornerRadius HighlightBorderCornerRadius => new CornerRadius(
            CornerRadius.TopLeft - FocusOnlyBorder.Margin.Left,
            CornerRadius.TopRight - FocusOnlyBorder.Margin.Right,
            CornerRadius.BottomRight - FocusOnlyBorder.Margin.Right,
            CornerRadius.BottomLeft - FocusOnlyBorder.Margin.Left);

        #endregion

        #region "ValidatedBorderBrush" property 

        /// <summary>
        /// Reads ErrorBorderBrush while in error, otherwise the control's BorderBrush.
        /// </summary>
        public Brush ValidatedBorderBrush => HasValidationError ? ErrorBorderBrush : BorderBrush;
        #endregion

        #region "ValidatedBackgroundBrush" property 
        public Brush ValidatedBackgroundBrush => HasValidationError ? ErrorBackgroundBrush : AppTextBoxBackground;

        #endregion

        #region "ValidatedForegroundBrush" property 

        public Brush ValidatedForegroundBrush => HasValidationError ? ErrorForegroundBrush : Foreground;

        #endregion

        #region Private fields

        /// <summary>
        /// The three accessors below cache named XAML elements on first read. If an element is
        /// still null, the next read tries again.
        /// </summary>
        private PasswordBox _passwordBox;

        private PasswordBox PasswordBox
        {
            get => _passwordBox ?? (_passwordBox = PasswordTextBox);
        }

        private SecureTextBlock _secureTextBlock;

        private SecureTextBlock SecureTextBlock
        {
            get => _secureTextBlock ?? (_secureTextBlock = SecureTextPasswordBlock);
        }

        private Border _focusOnlyBorder;

        private Border FocusOnlyBorder
        {
            get => _focusOnlyBorder ?? (_focusOnlyBorder = FocusBorder);
        }

        /// <summary>
        /// Baseline that Escape restores. It is captured on Loaded, before the command runs, and on
        /// focus loss.
        /// </summary>
        private string _lastTextValue;

        /// <summary>
        /// Set when keyboard focus leaves the inner PasswordBox. While true, a following logical
        /// GotFocus does not redirect focus back into the inner control.
        /// </summary>
        private bool _tabbingFromPasswordBox;
        #endregion

        #region Constructor
        public AppTextBox()
        {
            InitializeComponent();
            // The control is set as the DataContext of its inner root only, so the DataContext
            // inherited from the parent stays in place for bindings written on the AppTextBox
            // itself.
            LayoutRoot.DataContext = this;
            Background = System.Windows.Media.Brushes.Transparent;

            // Before layout ActualHeight is 0, so this first pass falls back to MinHeight. The
            // SizeChanged hook recomputes once the real height is known.
            RecalculateCornerRadius(this);
            SizeChanged += (s, e) => RecalculateCornerRadius(this);

            // Logical and keyboard focus share one handler. The flag lets keyboard-focus events
            // return early, so only logical GotFocus redirects into the inner control.
            GotFocus += (s, e) => AppTextBox_GotGenericFocus(s, e, false);
            LostFocus += AppTextBox_LostGenericFocus;
            GotKeyboardFocus += (s, e) => AppTextBox_GotGenericFocus(s, e, true);
            LostKeyboardFocus += AppTextBox_LostGenericFocus;

            TogglePasswordViewableCommand = new RelayCommand(obj => { IsPasswordViewable = !IsPasswordViewable; });
            // In password mode the PasswordBox is cleared and Password is set to null through
            // UpdatePassword. Text is left alone in that branch.
            ClearCommand = new RelayCommand(obj =>
            {
                if (IsPassword)
                {
                    PasswordBox?.Clear();
                    UpdatePassword(null);
                    SetShowWatermark(Text, null);
                }
                else
                {
                    // Text mode clears only Text. The watermark is recomputed with nulls, so it
                    // shows.
                    SetCurrentValue(TextProperty, null);
                    SetShowWatermark(null, null);
                }
            });
        
            // TextBox here is the named inner element. KeyUp fires after the key has been
            // processed.
            TextBox.KeyUp += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    // Example: focus leaves holding "abc", which becomes the baseline; the user
                    // types "abcd" and presses Escape, and Text goes back to "abc".
                    Text = _lastTextValue;
                    SetShowWatermark(_lastTextValue, Password);
                }
                else if (e.Key == Key.Enter)
                {
                    PreformCommand();
                }
            };
        
            // e.Text holds only the characters being typed, before they are applied. This hides
            // the watermark as soon as a key produces text, and TextChanged then recomputes it
            // from the full text.
            TextBox.PreviewTextInput += (s, e) =>
            {
                SetShowWatermark(e.Text, Password);
            };

            TextBox.TextChanged += (s, e) =>
            {
                OnTextChanged(e);
            };

            // Loaded can fire again after Unloaded, so each static event is detached before it is
            // attached to avoid duplicate handlers.
            Loaded += (sender, args) =>
            {
                if (IsPassword)
                {
                    var pwd = PasswordBox;

                    // Focus is only taken when the inner control is visible, since focusing a
                    // collapsed element has no visible effect.
                    if (pwd != null && FocusOnLoaded && pwd.Visibility == Visibility.Visible)
                        pwd.Focus();
                }
                else
                {
                    if (FocusOnLoaded && TextBox.Visibility == Visibility.Visible)
                        TextBox.Focus();
                }
                Utilizr.WPF.Util.CapsLockHelper.CapsLockChanged -= CapsLockHelper_CapsLockChanged;
                Utilizr.WPF.Util.CapsLockHelper.CapsLockChanged += CapsLockHelper_CapsLockChanged;
                L.LocaleChanged -= L_LocaleChanged;
                L.LocaleChanged += L_LocaleChanged;
                // Captures the Escape baseline, then re-reads caps-lock state and the message, which
                // may have changed before the control loaded.
                SetLastValue();
                OnPropertyChanged(nameof(IsCapsLockOnAndShouldShow), nameof(CapsLockMessage));
            };
            // Both events are static, so the handlers are attached while loaded and detached when
            // unloaded; otherwise the events would keep every discarded text box alive.
            Unloaded += (s, e) =>
            {
                Utilizr.WPF.Util.CapsLockHelper.CapsLockChanged -= CapsLockHelper_CapsLockChanged;
                L.LocaleChanged -= L_LocaleChanged;
            };
            //make the whole textbox clickable
            PreviewMouseDown += (s, e) =>
            {
                // PreviewMouseDown tunnels in before the inner controls handle the click. Any
                // click on the control therefore focuses the password box and selects its content.
                // Text mode relies on the GotFocus redirect instead.
                if (IsPassword)
                {
                    PasswordBox?.Focus();
                    PasswordBox?.SelectAll();
                }
            };
        }
        #endregion

        #region Private methods

        /// <summary>
        /// The baseline is captured first, so Escape after Enter returns to the submitted text.
        /// </summary>
        private void PreformCommand()
        {
            SetLastValue();
            try
            {
                if (Command?.CanExecute(CommandParameter) ?? false)
                {
                    Command?.Execute(CommandParameter);
                }
            }
            catch (Exception ex)
            {
                // An exception thrown by the command is logged and not rethrown, so key handling
                // goes on.
                Log.Exception(ex);
            }
        }

        /// <summary>
        /// True adds the Loaded handler and the static theme event. False removes both.
        /// </summary>
        private void UpdateThemeListenState(bool isNowListening)
        {
            if (isNowListening)
            {
                Loaded += AppTextBox_Loaded;
                MainWindowViewModel.ThemeUpdated += MainWindowViewModel_ThemeUpdated;
            }
            else
            {
                MainWindowViewModel.ThemeUpdated -= MainWindowViewModel_ThemeUpdated;
                Loaded -= AppTextBox_Loaded;
            }
        }

        /// <summary>
        /// Reloads theme brushes each time the control loads while theme listening is on. With
        /// AllowInsecureSet, it also pushes a non-empty Password into the inner PasswordBox again.
        /// </summary>
        private void AppTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            ReloadThemeProperties();

            if (IsPassword && AllowInsecureSet &&
                Password?.Length > 0 && PasswordBox != null && SecureTextBlock != null)
            {
                UpdatePassword(Password);
            }
        }

        /// <summary>
        /// Caps-lock state is read on demand, so re-raising the combined property is enough to
        /// refresh the warning.
        /// </summary>
        private void CapsLockHelper_CapsLockChanged(bool capsLock) => OnPropertyChanged(nameof(IsCapsLockOnAndShouldShow));

        private void L_LocaleChanged(object s, EventArgs e) => OnPropertyChanged(nameof(CapsLockMessage));

        private void MainWindowViewModel_ThemeUpdated()
        {
            ReloadThemeProperties();
        }

        /// <summary>
        /// The Validated brushes are computed, so raising them makes bindings re-read the current
        /// brushes after a theme change.
        /// </summary>
        private void ReloadThemeProperties()
        {
            OnPropertyChanged(
                nameof(ValidatedBackgroundBrush),
                nameof(ValidatedBorderBrush),
                nameof(ValidatedForegroundBrush)
            );
        }

        private void AppTextBox_GotGenericFocus(object sender, EventArgs e, bool keyboardFocused)
        {
            // Keyboard-focus events and logical focus that follows a move off the PasswordBox are
            // ignored here.
            if (keyboardFocused || _tabbingFromPasswordBox)
                return;

            if (IsPassword)
            {
                var pwd = PasswordBox;
                if (pwd != null)
                {
                    // Queued at Input priority so the redirect runs after WPF finishes the current
                    // focus change instead of being overridden by it.
                    Dispatcher.SafeBeginInvoke(() =>
                    {
                        pwd.Focus();
                        pwd.SelectAll();
                    }, DispatcherPriority.Input);
                }
            }
            else
            {
                Dispatcher.SafeBeginInvoke(() =>
                {
                    TextBox.Focus();
                    // Example: Text "abc" with "abc" already selected skips SelectAll, so an
                    // existing full selection is not reset.
                    if (TextBox.SelectedText != Text)
                    {
                        TextBox.SelectAll();
                    }
                }, DispatcherPriority.Input);
            }
        }

        private void AppTextBox_LostGenericFocus(object sender, EventArgs e)
        {
            // Only keyboard-focus events carry OldFocus. A plain LostFocus leaves the flag as it
            // was.
            if (e is KeyboardFocusChangedEventArgs focusChangedEventArgs)
                _tabbingFromPasswordBox = focusChangedEventArgs.OldFocus == PasswordBox;

            HandleLostFocus();
        }

        /// <summary>
        /// The watermark is computed from the inner TextBox's current text. The original event args
        /// are then forwarded with this control as sender.
        /// </summary>
        protected virtual void OnTextChanged(TextChangedEventArgs e)
        {
            SetShowWatermark(TextBox.Text, Password);
            TextChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Raised by the Password setter and by the inner PasswordBox's PasswordChanged. A binding
        /// that writes Password goes through the static callback and does not raise this event.
        /// </summary>
        protected virtual void OnPasswordChanged()
        {
            PasswordChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Each key release copies the box's SecurePassword into Password, so Password follows
        /// typing key-up by key-up.
        /// </summary>
        private void PasswordBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            var passwordBox = sender as PasswordBox;
            if (passwordBox == null)
            {
                return;
            }

            // Enter runs the command before Password is updated from the box, which is the same
            // value set by the previous key release.
            if (e.Key == Key.Enter)
            {
                PreformCommand();
            }

            UpdatePassword(passwordBox.SecurePassword);
            SetShowWatermark(Text, passwordBox.SecurePassword);
        }

        /// <summary>
        /// Expects both inner controls to be resolved; OnPasswordChanged and AppTextBox_Loaded
        /// check this before calling.
        /// </summary>
        private void UpdatePassword(SecureString password)
        {
            if (AllowInsecureSet)
            {
                // The plain strings are compared first, so the PasswordBox is only rewritten when
                // its content actually differs.
                if (PasswordBox.Password != password?.ToUnsecureString())
                {
                    PasswordBox.Password = password?.ToUnsecureString();
                }
                SetShowWatermark(null, password);
            }

            // This is always written, with or without AllowInsecureSet, so Password and the secure
            // text block stay in step.
            SetCurrentValue(PasswordProperty, password);
            SecureTextBlock.UpdateText(password);
        }

        private void PasswordTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            HandleLostFocus();
        }

        /// <summary>
        /// The order matters: watermark, then baseline, then the caret moves to the end, dropping
        /// any select-all from focus, and the lost-focus command runs last.
        /// </summary>
        private void HandleLostFocus()
        {
            SetShowWatermark(Text, Password);
            SetLastValue();
            TextBox.Select(TextBox.Text.Length, 0);
            
            if (LostFocusCommand?.CanExecute(LostFocusCommandParameter) ?? false)
            {
                LostFocusCommand?.Execute(LostFocusCommandParameter);
            }
        }

        /// <summary>
        /// Null-safe, so a call before the inner TextBox exists stores null.
        /// </summary>
        private void SetLastValue()
        {
            _lastTextValue = TextBox?.Text;
        }

        /// <summary>
        /// In password mode only secureText counts, and in text mode only text counts. Examples:
        /// text mode with "" shows the watermark and hides the toggle; password mode with a
        /// three-character password hides the watermark and shows the toggle.
        /// </summary>
        private void SetShowWatermark(string text, SecureString secureText)
        {
            ShowWatermark = IsPassword ?
                secureText == null || secureText.Length < 1 :
                string.IsNullOrEmpty(text);
            ShowPasswordVisibleToggle = IsPassword && secureText != null && secureText.Length > 0;
        }

        private void UpdateHasFocusBorderProperties()
        {
            OnPropertyChanged(nameof(HasFocusBorderAndIsTextBox), nameof(HasFocusBorderAndIsPassword));
        }

        /// <summary>
        /// SetCurrentValue keeps any binding on HasValidationError, and its callback refreshes the
        /// brushes.
        /// </summary>
        private void ClearErrorRequest(object sender, EventArgs e)
        {
            SetCurrentValue(HasValidationErrorProperty, false);
        }

        /// <summary>
        /// An invalid result turns the error state on and a valid one turns it off. The messages
        /// are turned into a string and wrapped as a translatable.
        /// </summary>
        private void ValidationRequested(object sender, Utilizr.WPF.Validation.ValidationResult validationResult)
        {
            SetCurrentValue(HasValidationErrorProperty, !validationResult.IsValid);
            SetCurrentValue(ValidationMessageProperty, validationResult.Messages.ToString().WrapAsTranslatable());
        }
        #endregion

        /// <summary>
        /// With a custom radius, only the highlight radius is re-announced. Otherwise the radius is
        /// half the height, for a pill shape. Example: ActualHeight 36 gives 18 on every corner;
        /// before layout with MinHeight 0 it gives 0.
        /// </summary>
        private static void RecalculateCornerRadius(
            AppTextBox appButton)
        {
            if (appButton.HasCustomCornerRadius)
            {
                appButton.OnPropertyChanged(nameof(HighlightBorderCornerRadius));
                return;
            }

            double radius = appButton.ActualHeight > 0.0 ? appButton.ActualHeight / 2.0 : appButton.MinHeight / 2.0;
            appButton.SetCurrentValue(CornerRadiusProperty, new CornerRadius(radius));
        }

        /// <summary>
        /// Reads the global caps-lock state on every access. CapsLockChanged re-raises this while
        /// the control is loaded.
        /// </summary>
        public bool IsCapsLockOnAndShouldShow => ShowCapsLockWarning && global::Utilizr.WPF.Util.CapsLockHelper.CapsLock;

        /// <summary>
        /// Only raises the event. Password itself is updated in PasswordBox_PreviewKeyUp.
        /// </summary>
        private void PasswordTextBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            OnPasswordChanged();
        }
        /// <summary>
        /// Raises one PropertyChanged event per name, in the order the names are given.
        /// </summary>
        protected virtual void OnPropertyChanged(params string[] properties)
        {
            foreach (var prop in properties)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Forwards the inner TextBox's TextChangedEventArgs with this control as sender.
        /// </summary>
        public event TextChangedEventHandler TextChanged;
        public event EventHandler PasswordChanged;
    }
}
