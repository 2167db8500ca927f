/*
 * Exposes product info and boolean install-state, install, update and uninstall operations.
 */
namespace Interfaces
{
	public interface IProductMonitor
	{
		IProductInfo Info { get; }
		bool IsInstalled();
		bool Install();
		bool Update();
		bool Uninstall();
	}
}
