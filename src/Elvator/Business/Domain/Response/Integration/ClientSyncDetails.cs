/*
 * Holds client sync values: activation, age, gender, server time offset and update data; only Age
 * has an explicit backing field, which lets it start at -1 rather than 0.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class ClientSyncDetails
	{
		public ClientSyncDetails ()
		{

		}

		public bool Activated {
			get;
			set;
		}

		public int Age {
			get {
				return age;
			}
			set {
				age = value;
			}
		}

		public string Gender {
			get;
			set;
		}

		public long ServerTimeOffset {
			get;
			set;
		}

		public string Update {
			get;
			set;
		}

		public string UpdateUrl {
			get;
			set;
		}

		public string UpdateMessage {
			get;
			set;
		}

		public string regionVersion {
			get;
			set;
		}

		/// <summary>
		/// An Age that was never set reads -1, not 0; ToString prints this field directly, which
		/// gives the same value as Age.
		/// </summary>
		private int age = -1;

		public override string ToString ()
		{
			return string.Format ("[ClientSyncDetails: activated={0}, age={1}, gender={2}, serverTimeOffset={3}, update={4}, updateUrl={5}, updateMessage={6}, regionVersion={7}]", Activated, age, Gender, ServerTimeOffset, Update, UpdateUrl, UpdateMessage, regionVersion);
		}
	}
}
