/*
 * A password strength meter. Analyse scores a password through PwdAnalyser, stores the number in
 * StrengthValue and maps it to a PwdAnalysisStrength level. The level drives a localized label in
 * StrengthText and a bar colour in BarBrush. Both of those are computed, so the Strength setter
 * raises notifications for them along with its own. LayoutRoot binds to the control itself.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static ami.bol;
using PasswordManager;

namespace GUI.Controls
{
    public partial class PasswordAnalysis : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Analyse sets this to 0 for an empty password and to at least 0.07 otherwise.
        /// </summary>
        private double _strengthValue;
        public double StrengthValue
        {
            get => _strengthValue;
            set
            {
                if (_strengthValue == value) return;
                _strengthValue = value;
                OnPropertyChanged(nameof(StrengthValue));
            }
        }

        private PwdAnalysisStrength _strength;
        public PwdAnalysisStrength Strength
        {
            get => _strength;
            set
            {
                if (_strength == value) return;
                _strength = value;
                // StrengthText and BarBrush are computed from Strength, so they are announced
                // alongside it.
                OnPropertyChanged(nameof(StrengthText), nameof(BarBrush), nameof(Strength));
            }
        }

        /// <summary>
        /// Each level maps to its own translatable entry; NotAnalysed and any other value fall
        /// through to the default entry.
        /// </summary>
        public Utilizr.Globalisation.ITranslatable StrengthText
        {
            get
            {
                switch (Strength)
                {
                    case PwdAnalysisStrength.Severe: return Utilizr.Globalisation.L._I(uR());
                    case PwdAnalysisStrength.Weak: return Utilizr.Globalisation.L._I(ur());
                    case PwdAnalysisStrength.Moderate: return Utilizr.Globalisation.L._I(uS());
                    case PwdAnalysisStrength.Good: return Utilizr.Globalisation.L._I(us());
                    case PwdAnalysisStrength.Strong: return Utilizr.Globalisation.L._I(uT());
                    default: return Utilizr.Globalisation.L._I(ut());
                }
            }
        }

        /// <summary>
        /// Good and Strong share green; Severe, NotAnalysed and any other value get red.
        /// </summary>
        public Brush BarBrush
            => Strength switch
            {
                PwdAnalysisStrength.Good => GreenBrush,
                PwdAnalysisStrength.Strong => GreenBrush,
                PwdAnalysisStrength.Moderate => YellowBrush,
                PwdAnalysisStrength.Weak => OrangeBrush,
                _ => RedBrush,
            };

        /// <summary>
        /// Each read builds a new brush, so every access to BarBrush returns a fresh instance.
        /// </summary>
        private static Brush RedBrush => new SolidColorBrush(Color.FromRgb(223, 34, 33));
        private static Brush OrangeBrush => new SolidColorBrush(Color.FromRgb(212, 160, 23));
        private static Brush YellowBrush => new SolidColorBrush(Color.FromRgb(255, 255, 0));
        private static Brush GreenBrush => new SolidColorBrush(Color.FromRgb(26, 206, 93));

        public PasswordAnalysis()
        {
            InitializeComponent();
            LayoutRoot.DataContext = this;
        }

        public void InvalidateLocale()
        {
            // Raises PropertyChanged for one fixed name so bindings re-read it after the language
            // changes.
            OnPropertyChanged(uU());
        }

        public void Analyse(string password)
        {
            // Null and empty are treated alike: the score becomes 0 and the level NotAnalysed,
            // which also selects the red bar.
            if (string.IsNullOrEmpty(password))
            {
                StrengthValue = 0;
                Strength = PwdAnalysisStrength.NotAnalysed;
            }
            else
            {
                // Math.Max lifts any score below 0.07 to 0.07, so a non-empty password never
                // scores 0. The final NotAnalysed branch is reached only for NaN: Math.Max passes
                // NaN through, and every comparison rejects it.
                StrengthValue = Math.Max(0.07, PwdAnalyser.CheckStrength(password));
                // Thresholds are checked from the top down, so each level covers a band closed at
                // its lower end. For example, 0.65 is Good, exactly 0.4 is Moderate and 0.1 is
                // Severe.
                if (StrengthValue >= 0.8) Strength = PwdAnalysisStrength.Strong;
                else if (StrengthValue >= 0.6) Strength = PwdAnalysisStrength.Good;
                else if (StrengthValue >= 0.4) Strength = PwdAnalysisStrength.Moderate;
                else if (StrengthValue >= 0.2) Strength = PwdAnalysisStrength.Weak;
                else if (StrengthValue >= 0) Strength = PwdAnalysisStrength.Severe;
                else Strength = PwdAnalysisStrength.NotAnalysed;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises one event per name, in order.
        /// </summary>
        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var p in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(p));
        }
    }
}
