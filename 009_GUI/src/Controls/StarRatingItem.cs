/*
 * Holds the display state of one star: its fixed position, the current hover index and the
 * selected index, from which ShowFilled decides whether the star is drawn filled. Changing either
 * index raises PropertyChanged for ShowFilled so bindings read it again.
 */
using System.ComponentModel;

namespace GUI.Controls
{
    [System.Diagnostics.DebuggerDisplay("Index={Index}, MouseOverRatingIndex={MouseOverRatingIndex}, SelectedRatingIndex={SelectedRatingIndex}, ShowFilled={ShowFilled}")]
    public class StarRatingItem : INotifyPropertyChanged
    {
        public StarRatingItem(int index)
        {
            Index = index;
            FirstTime = true;
            // The field starts at 0, so this goes through the setter and leaves the star unfilled
            // until a selection is pushed in.
            SelectedRatingIndex = -1;
            ClearMouseOver();
        }

        #region Properties
        private bool _firstTime;
        public int Index { get; }
        public bool FirstTime
        {
            get => _firstTime;
            set
            {
                if(_firstTime == value)
                    return;

                _firstTime = value;
                OnPropertyChanged(nameof(ShowFilled));
                OnPropertyChanged(nameof(FirstTime));
            }

        }
        
        /// <summary>
        /// Hover wins over selection, so with MouseOverRatingIndex 3 stars 0 to 3 are filled. With
        /// no hover (-1), the first read returns false and clears FirstTime, which raises another
        /// ShowFilled change. Later reads compare against the selection, so with
        /// SelectedRatingIndex 1 stars 0 and 1 are filled.
        /// </summary>
        public bool ShowFilled
        {
            get
            {
                if(MouseOverRatingIndex >= 0)
                    return Index <= MouseOverRatingIndex;

                if(FirstTime)
                {
                    FirstTime = false;
                    return false;
                }

                return Index <= SelectedRatingIndex;

            }
        }

        private int _selectedRatingIndex;
        public int SelectedRatingIndex
        {
            get => _selectedRatingIndex;
            set
            {
                if(_selectedRatingIndex == value)
                    return;

                _selectedRatingIndex = value;

                OnPropertyChanged(nameof(ShowFilled));
                OnPropertyChanged(nameof(SelectedRatingIndex));
                OnPropertyChanged(nameof(SelectedRatingIndex), nameof(ShowFilled));
            }
        }

        private int _mouseOverRatingIndex;
        public int MouseOverRatingIndex
        {
            get => _mouseOverRatingIndex;
            set
            {
                if(_mouseOverRatingIndex == value)
                    return;

                _mouseOverRatingIndex = value;

                OnPropertyChanged(nameof(ShowFilled));
                OnPropertyChanged(nameof(MouseOverRatingIndex));
                OnPropertyChanged(nameof(MouseOverRatingIndex), nameof(ShowFilled));
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Sets -1, the value ShowFilled treats as no hover.
        /// </summary>
        public void ClearMouseOver()
        {
            this.MouseOverRatingIndex = -1;
        }
        #endregion Methods

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach(var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
