using System.ComponentModel;
using Utilizr.Globalisation;
namespace Ipc.Protos
{
	/// <summary>
	/// Multi Scanner's Overview Section Item.
	/// </summary>
	public interface IMultiScannerOverviewItem : INotifyPropertyChanged
	{
		/// <summary>
		/// The contract only asks for a getter. Whether the value ever changes is left to the
		/// implementer.
		/// </summary>
		bool IsLargeIcon { get; }

		bool HasResults { get; }

		int PriorityIndex { get; }

		/// <summary>
		/// Parent section title
		/// </summary>
		ITranslatable ParentTitle { get; }

		/// <summary>
		/// Icon name
		/// </summary>
		string Icon { get; }

		ITranslatable Title { get; }

		ITranslatable Message { get; }

		/// <summary>
		/// Screen narrator description field value
		/// </summary>
		ITranslatable NarratorDescription { get;}

		/// <summary>
		/// This is settable by consumers. Since the interface extends INotifyPropertyChanged, bound
		/// views expect a change notification when it is set.
		/// </summary>
		MultiScannerItemExclamationType ExclamationIcon { get; set; }

		/// <summary>
		/// CanBeActioned is get-only, so nothing here stops Actioned being set on an item that
		/// cannot be actioned.
		/// </summary>
		bool Actioned { get; set; }

		bool CanBeActioned { get; }

		/// <summary>
		/// Call this after a language change so the ITranslatable texts are resolved again.
		/// </summary>
		void InvalidateLocale();
	}
}
