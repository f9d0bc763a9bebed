/*
 * Selects the warning marker shown on a multi-scanner overview item.
 */
namespace Ipc.Protos
{
	public enum MultiScannerItemExclamationType
	{
		None,
		Orange,
		Red,
		Pending = 3,
	}
}
