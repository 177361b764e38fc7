/*
 * Three device size tiers, declared High, Medium, Low in that order.
 */
namespace TaldeVex.Core.Controller {
	public enum DeviceSize {
		High,
		Medium,
		Low
	}
}
