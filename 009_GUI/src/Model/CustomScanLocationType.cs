/*
 * Declares three custom scan location kinds: File (0), Folder (1) and Drive (2).
 */
using Utilizr.Globalisation;

namespace GUI.Model
{
    public enum CustomScanLocationType { File, Folder, Drive }
}
