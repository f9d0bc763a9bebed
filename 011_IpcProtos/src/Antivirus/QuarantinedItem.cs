using System.IO;

namespace Ipc.Protos.Antivirus
{
    public sealed partial class QuarantinedItem : SelectableItem
    {
        /// <summary>Sets IsSelected without raising IsSelectedChanged, for select-all/none.</summary>
        public void BatchInvalidateSelection(bool isSelected)
        {
            _isSelected = isSelected;
        }

        /// <summary>The file name part of the original location.</summary>
        public string FileName => Path.GetFileName(OriginalLocation ?? string.Empty);
    }

    public sealed partial class OnDemandScanProgressSummary
    {
        /// <summary>Set by the app while a finished scan's results stay on screen; not sent.</summary>
        public bool HoldingScanView { get; set; }
    }
}
