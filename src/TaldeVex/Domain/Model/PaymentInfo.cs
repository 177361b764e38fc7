/*
 * Plain [Serializable] holder for a balance and a free-game registration flag; default
 * serialization writes both private fields.
 */
namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public class PaymentInfo
	{
		private int balance;
		private bool registeredForFreeGame;
		
		#region Constructors
		
		public PaymentInfo ()
		{
		}
		
		#endregion
		
		#region Properties
		
		public int Balance {
			get {
				return this.balance;
			}
			set {
				balance = value;
			}
		}
		
		public bool RegisteredForFreeGame {
			get {
				return this.registeredForFreeGame;
			}
			set {
				registeredForFreeGame = value;
			}
		}
		
		#endregion
	}
}
