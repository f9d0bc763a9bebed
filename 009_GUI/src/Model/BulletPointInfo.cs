/*
 * Bindable model for one bullet point: an image string, a translatable title and a translatable
 * message. Setters raise PropertyChanged only when the value actually differs. InvalidateLocale
 * re-announces the two text properties so views fetch new translations after a language change.
 */
using System;
using System.ComponentModel;
using Utilizr.Globalisation;

namespace GUI.Model
{
   
    public class BulletPointInfo : INotifyPropertyChanged
    {
        private string _image;
        private ITranslatable _titleText;
        private ITranslatable _messageText;

        public BulletPointInfo(string image, ITranslatable title, ITranslatable message)
        {
            // These assignments go through the setters and raise events, but no handler can be
            // attached before construction ends, so no one is notified.
            Image = image;
            TitleText = title;
            MessageText = message;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Image
        {
            get => _image;
            set
            {
                // Ordinal comparison makes case count, so "img" and "IMG" are different images and
                // switching between them raises a notification.
                if (string.Equals(_image, value, StringComparison.Ordinal)) return;
                _image = value;
                OnPropertyChanged(nameof(Image));
            }
        }

        public ITranslatable TitleText
        {
            get => _titleText;
            set
            {
                if (Equals(_titleText, value)) return;
                _titleText = value;
                OnPropertyChanged(nameof(TitleText));
            }
        }

        public ITranslatable MessageText
        {
            get => _messageText;
            set
            {
                // ITranslatable values are compared with Equals, so reassigning the same object
                // raises nothing.
                if (Equals(_messageText, value)) return;
                _messageText = value;
                OnPropertyChanged(nameof(MessageText));
            }
        }

        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(TitleText), nameof(MessageText));
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var item in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(item));
        }
    }
}
