/*
 * Backs the error lightbox shown when adding an allow list entry fails. Cancel closes the
 * lightbox. Retry runs whatever callback the caller supplied, and the confirmation view model uses
 * it to restore its own lightbox and try again.
 */
using System;
using System.Windows.Input;
using Utilizr.Globalisation;
using Utilizr.WPF;

namespace GUI.ViewModel.LightBox;

 internal class AllowListAddFailureViewModel : ParentViewModel
 {
     public ITranslatable Title { get; } = L._I("Error");
     public ITranslatable CancelButton { get; } = L._I("Cancel");
     public ITranslatable RetryButton { get; } = L._I("Retry");
     
     /// <summary>
     /// With no item name, meaning validation failed before an item was built, the short message is
     /// shown. Otherwise the detailed message is shown, with the example names and the raw entry as
     /// arguments.
     /// </summary>
     public string? Message
     {
         get
         {
             if (_rawExclusion != null)
             {
                 string s1 = "Surfshark";;
                 string s2 = "Twingate";;
                 string s3 = "Gmail";
                 
                 return L._("Data could not be saved. Check the entry and try again. If this error persists, policies and allow lists for this item may need to be removed manually. Administrative controls and privacy may be compromised (" + s1 + ", " + s2 + " and " + s3 + ", for example).", args: [s1, s2, _rawExclusion, s3]);
             }

             return L._("Data could not be saved. Check your entry and try again.");
         }
     }
     
     public ICommand CancelCommand { get; }
     public ICommand RetryCommand { get; }
     
     private readonly MainWindowViewModel _mainWindowViewModel;
     private readonly string? _rawExclusion;

     public AllowListAddFailureViewModel(MainWindowViewModel mainWindowViewModel, string? rawExclusion, Action<object> retryCallback)
     {
         _mainWindowViewModel = mainWindowViewModel;
         _rawExclusion = rawExclusion;
         
         CancelCommand = new RelayCommand(obj =>
         {
             _mainWindowViewModel.CloseLightBox();
         });
         
         // The retry behaviour belongs entirely to the caller's callback.
         RetryCommand = new RelayCommand(retryCallback);
     }

     /// <summary>
     /// Called by the confirmation view model after a language change, so bindings re-read every
     /// text property.
     /// </summary>
     internal void InvalidateLocale()
     {
         OnPropertyChanged("Title", "Message", "CancelButton", "RetryButton");
     }
 }
