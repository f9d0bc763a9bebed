/*
 * Describes one page of the initial setup flow. Each page has an image, tag, header and message
 * texts, optional bullet texts, and either no animation or an IInitialSetupAnimation shown with a
 * completion image. InvalidateLocale and InvalidateTheme only raise change notifications, so
 * bindings re-read the same translatable objects and the same image value after a language or
 * theme change.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Utilizr.Globalisation;

namespace GUI.Model
{
    public class InitialSetupPageInfo : INotifyPropertyChanged
    {
        public string Image { get; }
        public ITranslatable TagText { get; }
        public ITranslatable HeaderText { get; }
        public ITranslatable MessageText { get; }

        private ITranslatable[] _bulletText;
        public ITranslatable[] BulletText
        {
            // The setter does nothing when handed the same array reference. A change also notifies
            // HasBulletList, because that property is computed from this array.
            get => _bulletText; private set
            {
                if (object.Equals(_bulletText, value))
                    return;
                _bulletText = value;
                OnPropertyChanged(nameof(HasBulletList));
                OnPropertyChanged(nameof(BulletText));
            }
        }

        private IInitialSetupAnimation _animation;
        public IInitialSetupAnimation Animation
        {
            get => _animation;
            set
            {
                if (object.Equals(_animation, value))
                    return;
                _animation = value;
                OnPropertyChanged(nameof(Animation));
            }
        }

        public bool HasBulletList
        {
            get
            {
                // A missing array and an empty one both give false. With no bullet arguments,
                // params supplies an empty array, so HasBulletList is false.
                return BulletText?.Length > 0;
            }
        }

        public InitialSetupPageInfo(string image, ITranslatable tagText, ITranslatable header,
            ITranslatable message, params ITranslatable[] bulletText)
        {
            this.Image = image;
            this.TagText = tagText;
            this.HeaderText = header;
            this.MessageText = message;
            this.BulletText = bulletText;
        }

        /// <summary>
        /// Used for pages that play an animation. completeImage is stored as Image, the same
        /// property the first constructor fills.
        /// </summary>
        public InitialSetupPageInfo(IInitialSetupAnimation animation, string completeImage, ITranslatable tagText, ITranslatable header,
            ITranslatable message, params ITranslatable[] bulletText)
        {
            this.Animation = animation;
            this.Image = completeImage;
            this.TagText = tagText;
            this.HeaderText = header;
            this.MessageText = message;
            this.BulletText = bulletText;
        }

        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(TagText), nameof(MessageText), nameof(HeaderText));

            if (BulletText == null)
                return;

            // The shallow clone keeps the same ITranslatable items but is a new array reference.
            // Because of that, the setter's equality check passes and BulletText and HasBulletList
            // are raised, which makes bound lists rebuild with the new translations. Re-assigning
            // the same array would be ignored.
            var copy = BulletText.Clone() as ITranslatable[];
            BulletText = copy;
        }

        public void InvalidateTheme()
        {
            // Image keeps the same value; the notification only makes bindings resolve it again
            // for the current theme.
            OnPropertyChanged(nameof(Image));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
