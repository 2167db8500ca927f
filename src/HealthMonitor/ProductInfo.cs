/*
 * Plain holder for one product's identity and install details; the product id is fixed at "wc",
 * and callers set the rest.
 */
using Interfaces;

namespace HealthMonitor
{
	internal class ProductInfo : IProductInfo
	{
		public string ProductId { get { return "wc"; } }
		public string MachineId { get; set; }
		public string InstallId { get; set; }
		public string Version { get; set; }
		public string Platform { get; set; }
		public string Partner { get; set; }
		public string Campaign { get; set; }
	}
}
