/*
 * Example controller whose view is shown on Init and unloaded on destroy. Its FlipPhrase action
 * switches the label between two fixed phrases and takes the button caption from the action's
 * string map.
 */
using UnityEngine;
using JaldaTor.Control;
using JaldaTor.View;
using JaldaTor.Helpers;

namespace JaldaTor.Examples {
public class ExampleViewController : UIViewController {

	/// <summary>
	/// False means phrase A is showing, so the first flip shows B.
	/// </summary>
	private bool _phraseFlipped = false;

	private string _labelTextA = "Whether 'tis Nobler in the mind to suffer \nThe Slings and Arrows of outrageous Fortune";
	private string _labelTextB = "Or to take Arms against a Sea of troubles, \nAnd by opposing end them:";

	[UIOutlet]
	public UnityLabel Label { get; set; }
	
	[UIOutlet]
	public UnityButton Button { get; set; }

	public override void Init() {
		
		this.ShowView();
		
	}

	protected override void OnDestroy() {
		
		this.UnloadView();
		
	}

	[UIAction]
	public void ExampleAction() {
		
		Debug.Log ("Example Action! Not used in scene.");
		
	}

	[UIAction]
	public void FlipPhrase(MapStringString data) {

		if( _phraseFlipped ) {
			this.Label.LabelText = _labelTextA;
			this.Button.ButtonLabel = (string)data.getMap("ButtonTextA");
			_phraseFlipped = false;
		} else {
			this.Label.LabelText = _labelTextB;
			this.Button.ButtonLabel = (string)data.getMap("ButtonTextB");
			_phraseFlipped = true;
		}
	}
}

}
