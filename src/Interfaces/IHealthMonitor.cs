/*
 * Contract for a boolean Verify check plus parameterless Monitor and Stop calls.
 */
namespace Interfaces
{
	public interface IHealthMonitor
	{
		bool Verify();
		void Monitor();
		void Stop();
	}
}
