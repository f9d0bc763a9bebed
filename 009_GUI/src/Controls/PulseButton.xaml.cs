/*
 * A WPF user control that wraps an inner button and a ripple container and exposes bindable
 * settings for colour, animation state, click command and parameter, background visibility,
 * content, content data context and narrator text. Each CLR setter ignores an unchanged value,
 * writes the dependency property and then raises PropertyChanged. Any change of IsAnimating raises
 * a bubbling AnimationStart or AnimationEnd routed event from RippleContainer. The inner button's
 * pressed state is watched through a property descriptor that is attached in the constructor,
 * attached again on Loaded and detached on Unloaded. It is reported as IsPulseButtonPressed
 * through PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace GUI.Controls
{
    public partial class PulseButton : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Both events bubble, so ancestors can handle them. They are raised only from
        /// OnIsAnimatingChanged, with the PulseButton as source.
        /// </summary>
        public static readonly RoutedEvent AnimationStartEvent = EventManager.RegisterRoutedEvent(
            nameof(AnimationStart), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PulseButton));

        public static readonly RoutedEvent AnimationEndEvent = EventManager.RegisterRoutedEvent(
            nameof(AnimationEnd), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PulseButton));

        /// <summary>
        /// The add and remove accessors route subscriptions through AddHandler and RemoveHandler,
        /// so handlers can be attached from XAML or code like any routed event.
        /// </summary>
        public event RoutedEventHandler AnimationStart
        {
            add { this.AddHandler(AnimationStartEvent, value); }
            remove { this.RemoveHandler(AnimationStartEvent, value); }
        }

        public event RoutedEventHandler AnimationEnd
        {
            add { this.AddHandler(AnimationEndEvent, value); }
            remove { this.RemoveHandler(AnimationEndEvent, value); }
        }

        /// <summary>
        /// This is raised only by the CLR setters and IsPressedChanged. Bindings and direct
        /// SetValue calls bypass the setters, so changes made that way raise no PropertyChanged
        /// here.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// An unset Colour reads as Green.
        /// </summary>
        public static readonly DependencyProperty ColourProperty =
            DependencyProperty.Register(nameof(Colour), typeof(PulseButtonColour),
                typeof(PulseButton), new PropertyMetadata(PulseButtonColour.Green));

        public PulseButtonColour Colour
        {
            get { return (PulseButtonColour)this.GetValue(ColourProperty); }
            set
            {
                // Returning early skips a redundant SetValue and avoids a PropertyChanged for a
                // value that did not change.
                if (this.Colour == value)
                {
                    return;
                }

                this.SetValue(ColourProperty, value);
                this.OnPropertyChanged(nameof(Colour));
            }
        }

        public static readonly DependencyProperty IsAnimatingProperty =
            DependencyProperty.Register(nameof(IsAnimating), typeof(bool),
                typeof(PulseButton), new PropertyMetadata(false, OnIsAnimatingChanged));

        /// <summary>
        /// WPF calls this for every effective change of IsAnimating, including changes from
        /// bindings, so the routed events fire even when the CLR setter is bypassed. For example,
        /// going from false to true raises AnimationStart. Setting true again while it is already
        /// true raises nothing.
        /// </summary>
        private static void OnIsAnimatingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not PulseButton control)
            {
                return;
            }

            // This guard covers a value that is not a bool, in which case no event is raised.
            if (e.NewValue is not bool isAnimating)
            {
                return;
            }

            var routedEvent = isAnimating ? AnimationStartEvent : AnimationEndEvent;
            // The source is the control, so handlers see the PulseButton as Source even though the
            // event starts at RippleContainer.
            var args = new RoutedEventArgs(routedEvent, control);

            // The event is raised on the inner RippleContainer, so bubbling starts from that
            // element rather than from the control itself.
            control.RippleContainer.RaiseEvent(args);
        }

        public bool IsAnimating
        {
            get { return (bool)this.GetValue(IsAnimatingProperty); }
            set
            {
                if (this.IsAnimating == value)
                {
                    return;
                }

                this.SetValue(IsAnimatingProperty, value);
                this.OnPropertyChanged(nameof(IsAnimating));
            }
        }

        public static readonly DependencyProperty ClickCommandProperty =
            DependencyProperty.Register(nameof(ClickCommand), typeof(ICommand),
                typeof(PulseButton), new PropertyMetadata(null));

        public ICommand ClickCommand
        {
            get { return (ICommand)this.GetValue(ClickCommandProperty); }
            set
            {
                // The static Equals handles null on either side, so clearing an already-null
                // command is a no-op.
                if (Equals(this.ClickCommand, value))
                {
                    return;
                }

                this.SetValue(ClickCommandProperty, value);
                this.OnPropertyChanged(nameof(ClickCommand));
            }
        }

        public static readonly DependencyProperty ClickCommandParameterProperty =
            DependencyProperty.Register(nameof(ClickCommandParameter), typeof(object),
                typeof(PulseButton), new PropertyMetadata(null));

        public object ClickCommandParameter
        {
            get { return this.GetValue(ClickCommandParameterProperty); }
            set
            {
                if (Equals(this.ClickCommandParameter, value))
                {
                    return;
                }

                this.SetValue(ClickCommandParameterProperty, value);
                this.OnPropertyChanged(nameof(ClickCommandParameter));
            }
        }

        /// <summary>
        /// The background is shown unless this is set to false.
        /// </summary>
        public static readonly DependencyProperty ShowMainButtonBackgroundProperty =
            DependencyProperty.Register(nameof(ShowMainButtonBackground), typeof(bool),
                typeof(PulseButton), new PropertyMetadata(true));

        public bool ShowMainButtonBackground
        {
            get { return (bool)this.GetValue(ShowMainButtonBackgroundProperty); }
            set
            {
                if (this.ShowMainButtonBackground == value)
                {
                    return;
                }

                this.SetValue(ShowMainButtonBackgroundProperty, value);
                this.OnPropertyChanged(nameof(ShowMainButtonBackground));
            }
        }

        /// <summary>
        /// This property is registered with PulseButton as owner, so it is a separate property from
        /// ContentControl.ContentProperty.
        /// </summary>
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register(nameof(Content), typeof(object),
                typeof(PulseButton), new PropertyMetadata(null));

        public object Content
        {
            get { return this.GetValue(ContentProperty); }
            set
            {
                if (Equals(this.Content, value))
                {
                    return;
                }

                this.SetValue(ContentProperty, value);
                this.OnPropertyChanged(nameof(Content));
            }
        }

        public static readonly DependencyProperty ContentDataContextProperty =
            DependencyProperty.Register(nameof(ContentDataContext), typeof(object),
                typeof(PulseButton), new PropertyMetadata(null));

        public object ContentDataContext
        {
            get { return this.GetValue(ContentDataContextProperty); }
            set
            {
                if (Equals(this.ContentDataContext, value))
                {
                    return;
                }

                this.SetValue(ContentDataContextProperty, value);
                this.OnPropertyChanged(nameof(ContentDataContext));
            }
        }

        public static readonly DependencyProperty NarratorDescriptionTextProperty =
            DependencyProperty.Register(nameof(NarratorDescriptionText), typeof(string),
                typeof(PulseButton), new PropertyMetadata(null));

        public string NarratorDescriptionText
        {
            get { return (string)this.GetValue(NarratorDescriptionTextProperty); }
            set
            {
                // The comparison is ordinal and case-sensitive. Two nulls count as equal, so no
                // event is raised for them.
                if (string.Equals(this.NarratorDescriptionText, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.SetValue(NarratorDescriptionTextProperty, value);
                this.OnPropertyChanged(nameof(NarratorDescriptionText));
            }
        }

        /// <summary>
        /// This is read live from the inner button rather than stored. Its only change notification
        /// comes from IsPressedChanged.
        /// </summary>
        public bool IsPulseButtonPressed => this.CustomButton.IsPressed;

        public PulseButton()
        {
            this.InitializeComponent();
            // Bindings inside LayoutRoot resolve against this control. The control's own
            // DataContext stays inherited from its parent.
            this.LayoutRoot.DataContext = this;
            // Subscribes through a property descriptor because IsPressed has no change event; the
            // descriptor holds a reference to this control's handler until it is removed on
            // Unloaded, and it is added again on Loaded.
            DependencyPropertyDescriptor.FromProperty(ButtonBase.IsPressedProperty, typeof(System.Windows.Controls.Button))
                .AddValueChanged(this.CustomButton, this.IsPressedChanged);
            // These two handlers keep the IsPressed subscription matched to the control's time in
            // the visual tree.
            this.Loaded += this.OnPulseButtonLoaded;
            this.Unloaded += this.OnPulseButtonUnloaded;
        }

        private void OnPulseButtonLoaded(object sender, RoutedEventArgs e)
        {
            // The handler is removed before it is added, so the first Loaded after the
            // constructor's subscription leaves exactly one handler rather than two. Later reloads
            // work the same way.
            var descriptor = DependencyPropertyDescriptor.FromProperty(ButtonBase.IsPressedProperty, typeof(System.Windows.Controls.Button));
            descriptor.RemoveValueChanged(this.CustomButton, this.IsPressedChanged);
            descriptor.AddValueChanged(this.CustomButton, this.IsPressedChanged);
        }

        private void OnPulseButtonUnloaded(object sender, RoutedEventArgs e)
        {
            // Detaching drops the descriptor's reference to this handler while the control is out
            // of the tree. OnPulseButtonLoaded attaches it again on the next Loaded.
            DependencyPropertyDescriptor.FromProperty(ButtonBase.IsPressedProperty, typeof(System.Windows.Controls.Button))
                .RemoveValueChanged(this.CustomButton, this.IsPressedChanged);
        }

        private void IsPressedChanged(object sender, EventArgs e)
        {
            // For example, pressing on CustomButton sets its IsPressed to true and triggers this
            // handler. Listeners then re-read IsPulseButtonPressed and get true, and they get
            // false again on release.
            this.OnPropertyChanged(nameof(IsPulseButtonPressed));
        }

        /// <summary>
        /// Each name gets its own PropertyChanged event, in the order given. The null-conditional
        /// call makes this a no-op when nothing is subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
