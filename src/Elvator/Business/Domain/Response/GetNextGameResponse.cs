/*
 * Response carrying the global game config plus the wakeup, theme and question definitions for the
 * next game.
 */
using Elvator.Business.Domain.Response.Integration;

namespace Elvator.Business.Domain.Response
{
	public class GetNextGameResponse :BaseResponse {
	
		public GetNextGameResponse (){
		}
		
		public GlobalGameConfig GlobalGameConfig{
			set;
			get;
		}
		
		public WakeupDefs Wakeups{
			set;
			get;
		}
		public ThemeDefs Themes{
			set;
			get;
		}
		public QuestionDefs Questions{
			set;
			get;
		}
		
		/// <summary>
		/// The null checks turn each missing part into an empty string; Status is not printed.
		/// </summary>
		public override string ToString() {
			return string.Format( "[GetNextGameResponse: GlobalGameConfig={0}, Wakeups={1}, Themes={2}, Questions={3}]", 
				GlobalGameConfig == null?string.Empty: GlobalGameConfig.ToString(),
                Wakeups == null?string.Empty: Wakeups.ToString(),
                Themes == null?string.Empty: Themes.ToString(),
                Questions == null?string.Empty: Questions.ToString()); 
		}
	}
}
