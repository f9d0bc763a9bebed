/*
 * Supplies the text for the inbox's empty state: a fixed title and a message that switches to a
 * short loading text while IsLoading is true. Changing IsLoading notifies both IsLoading and the
 * computed Message, so bindings re-read the message.
 */
using Utilizr.Globalisation;
using Utilizr.WPF;

namespace GUI.ViewModel.Inbox
{
    public class InboxEmptyViewModel : ParentViewModel
    {
        public ITranslatable Message
        {
            get
            {
                if (IsLoading)
                    return L._(G.inbox_state_loading_short);

                return L._(G.inbox_emptyState_label);
            }
        }
        public ITranslatable Title { get; } = L._(G.inbox_emptyState_text);
        
        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                // Equal values return early, so no notifications fire.
                if (_isLoading == value) return;
                
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
                OnPropertyChanged(nameof(Message));
            }
        }
        
        public void InvalidateLocale()
        {
            OnPropertyChanged(new []
            {
                nameof(Title),
                nameof(IsLoading),
            });
        }
    }
}
