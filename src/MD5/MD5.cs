using System.Text;

namespace MD5 {
	/// <summary>
	/// MD5 digest of a string: set Value, read FingerPrint (32 lower-case hex digits of the UTF-8 bytes).
	/// </summary>
	public class MD5
	{
		private string value = string.Empty;
		private string fingerPrint;

		public string Value {
			get { return value; }
			set {
				this.value = value ?? string.Empty;
				fingerPrint = null;
			}
		}

		public string FingerPrint {
			get {
				if (fingerPrint == null) {
					using (var md5 = System.Security.Cryptography.MD5.Create()) {
						byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(value));
						var sb = new StringBuilder(32);
						foreach (byte b in hash) {
							sb.Append(b.ToString("x2"));
						}
						fingerPrint = sb.ToString();
					}
				}
				return fingerPrint;
			}
		}
	}
}
