/*
 * Read-only string identifiers of an installation, printed by the host as labelled lines.
 */
namespace Interfaces
{
	public interface IProductInfo
	{
		string ProductId { get; }
		string MachineId { get; }
		string InstallId { get; }
		string Version { get; }
		string Platform { get; }
		string Partner { get; }
		string Campaign { get; }
	}
}
