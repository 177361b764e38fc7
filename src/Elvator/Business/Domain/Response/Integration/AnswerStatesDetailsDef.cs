/*
 * Background and stroke colors for answers in the default, selected, selected-correct and
 * selected-incorrect states. All of them are plain strings and nothing here parses or checks them
 * as colors, so a bad value only shows up where it is used.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class AnswerStatesDetailsDef
	{
		public AnswerStatesDetailsDef ()
		{
		}
		
		public string AnsDefaultBgColor {
			get;
			set;
		}
		
		public string AnsDefaultStrokeColor {
			get;
			set;
		}
		
		public string AnsSelectedBgColor {
			get;
			set;
		}

		public string AnsSelectedCorrectBgColor {
			get;
			set;
		}
		
		public string AnsSelectedCorrectStrokeColor {
			get;
			set;
		}
		
		public string AnsSelectedIncorrectBgColor {
			get;
			set;
		}
		
		public string AnsSelectedIncorrectStrokeColor{
			get;
			set;
		}
		
		public string AnsSelectedStrokeColor{
			get;
			set;
		}

		/// <summary>
		/// Prints all eight colors under the label AnswerStatesDetails.
		/// </summary>
		public override string ToString (){
			return string.Format("[AnswerStatesDetails: AnsDefaultBgColor={0}, AnsDefaultStrokeColor={1}, AnsSelectedBgColor={2}, AnsSelectedCorrectBgColor={3},AnsSelectedCorrectStrokeColor={4}, AnsSelectedIncorrectBgColor={5}, AnsSelectedIncorrectStrokeColor={6}, AnsSelectedStrokeColor={7}]", AnsDefaultBgColor, AnsDefaultStrokeColor, AnsSelectedBgColor, AnsSelectedCorrectBgColor, AnsSelectedCorrectStrokeColor, AnsSelectedIncorrectBgColor, AnsSelectedIncorrectStrokeColor, AnsSelectedStrokeColor); 
	   }
	}
}
