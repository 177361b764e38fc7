/*
 * Lets the user pick a birth date on three scrolling grids (day, month, year) and, on confirm,
 * writes it into the shared UpdatePersonalInformation request. ViewDidLoad reads a comma-separated
 * age list from the config and loads a four- or five-circle prefab whose labels it fills. It then
 * stretches a padding widget over the age area. When dynamic colors are on, it also caches each
 * circle's full-alpha and quarter-alpha color and the parsed age limits. ViewDidShow springs the
 * grids to today's day and month and the year 12 before now. While the view is active, Update
 * recomputes the age every 0.25 s and lights the circles whose limits the age reaches.
 * ConfirmButtonPressed rejects unparsable or future dates with a popup; otherwise it reports the
 * age, stores the date and calls OnDone.
 */
using System;
using System.Globalization;

using UnityEngine;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Request;

using MisaTro.Services;
using JaldaTor.Control;

using Elvator.UI.Master;
using Elvator.UI.UpdatePersonalInfo;
using Elvator.UI.Shared;


namespace Elvator.UI.DoB
{
	public class DateOfBirthViewController : UIPaginatedViewController, IUpdatePersonalInformationView, INavBarStackable
	{
		/// <summary>
		/// Collects Time.deltaTime in Update. Once it passes period (0.25 s) the circle colors are
		/// recomputed and it goes back to 0.
		/// </summary>
		private float timer = 0;
		/// <summary>
		/// highlightedLabel is AgeLabelD's color at load time. darkenedLabel is the same color with
		/// alpha 0.25.
		/// </summary>
		private Color highlightedLabel;
		private Color darkenedLabel;
		/// <summary>
		/// ViewDidLoad overwrites this from the config's DynamicAgeColors. When it is false, Update
		/// changes nothing.
		/// </summary>
		private bool dynamicColors = true;
		private float period = 0.25f;
		/// <summary>
		/// These arrays are indexed by circle. In the four-circle layout, slot 4 of sprites stays
		/// null, which is why Update checks it before use.
		/// </summary>
		private Color[] highlighted = new Color[5];
		private UITexture[] sprites = new UITexture[5];
		private Color[] darkened = new Color[5];
		/// <summary>
		/// Entry i of the config list parsed as an int, or 0 when the entry is not a number. Update
		/// never compares against slot 0.
		/// </summary>
		private int[] ageLimit = new int[5];
		/// <summary>
		/// Resources paths of the two circle prefabs. The number of config entries decides which
		/// one is loaded.
		/// </summary>
		public string pathFourCircleLayoutPrefab;
		public string pathFiveCircleLayoutPrefab;

		/// <summary>
		/// When this is null, a confirm still calls OnDone but stores no date.
		/// </summary>
		public UpdatePersonalInformation Request { get; set; }

		public string NavBarTitle {
			get {
				return LocalizationCenter.Localize ("#DateOfBirthScreenTitle");
			}
		}

		public UINavStackController NavController {
			get;
			set;
		}

		public void OnPush ()
		{
		}




		public void OnPop ()
		{
		}

		public bool HideNavBarOnShow {
			get {
				return false;
			}
		}


		public bool UpdatingDateOfBirth {
			get;
			set;
		}

		/// <summary>
		/// Read in ViewDidShow. It is set by Setup or by DateOfBirthFlowController before the view
		/// shows.
		/// </summary>
		public bool ShouldShowTitle {
			get;
			set;
		}

		public bool ShouldShowChevron {
			get;
			set;
		}

		/// <summary>
		/// Called only after a valid, non-future confirm, and skipped when null.
		/// </summary>
		public Action OnDone {
			get;
			set;
		}

		#region outlets

		[UIOutlet ("DayGrid")]
		public UIGrid DayGrid {
			get;
			set;
		}

		[UIOutlet ("MonthGrid")]
		public UIGrid MonthGrid {
			get;
			set;
		}

		[UIOutlet ("YearGrid")]
		public UIGrid YearGrid {
			get;
			set;
		}

		[UIOutlet ("ConfirmChevron")]
		public UISprite ConfirmChevron {
			get;
			set;
		}
		
		[UIOutlet ("ConfirmButton")]
		public UIButton ConfirmButton {
			get;
			set;
		}

		[UIOutlet ("ConfirmButtonText")]
		public UILabel ConfirmButtonText {
			get;
			set;
		}

		[UIOutlet ("StartYear")]
		public UILabel StartYear {
			get;
			set;
		}

		[UIOutlet ("TitleText")]
		public UILabel TitleText {
			get;
			set;
		}

		[UIOutlet ("SubTitleText")]
		public UILabel SubTitleText {
			get;
			set;
		}

		[UIOutlet ("SubTitleLowerText")]
		public UILabel SubTitleLowerText {
			get;
			set;
		}

		[UIOutlet ("FourCirclesParentObject")]
		public UIWidget FourCirclesParentObject {
			get;
			set;
		}

		[UIOutlet ("FiveCirclesParentObject")]
		public UIWidget FiveCirclesParentObject {
			get;
			set;
		}
		[UIOutlet ("AgeRestrictionParent")]
		public UIWidget AgeRestrictionParent {
			get;
			set;
		}

		[UIOutlet ("AgeGroup1")]
		public UIWidget AgeGroup1 {
			get;
			set;
		}

		[UIOutlet ("AgeGroup2")]
		public UIWidget AgeGroup2 {
			get;
			set;
		}

		[UIOutlet ("AgeGroup3")]
		public UIWidget AgeGroup3 {
			get;
			set;
		}

		[UIOutlet ("AgeGroup4")]
		public UIWidget AgeGroup4 {
			get;
			set;
		}

		[UIOutlet ("AgeGroup5_1")]
		public UIWidget AgeGroup5_1 {
			get;
			set;
		}

		[UIOutlet ("AgeGroup5_2")]
		public UIWidget AgeGroup5_2 {
			get;
			set;
		}

		[UIOutlet ("AgeGroup5_3")]
		public UIWidget AgeGroup5_3 {
			get;
			set;
		}

		[UIOutlet ("AgeGroup5_4")]
		public UIWidget AgeGroup5_4 {
			get;
			set;
		}

		[UIOutlet ("AgeGroup5_5")]
		public UIWidget AgeGroup5_5 {
			get;
			set;
		}

		[UIOutlet ("DayScrollPanel")]
		public UIPanel DayScrollPanel {
			get;
			set;
		}

		[UIOutlet ("MonthScrollPanel")]
		public UIPanel MonthScrollPanel {
			get;
			set;
		}

		[UIOutlet ("YearScrollPanel")]
		public UIPanel YearScrollPanel {
			get;
			set;
		}

		[UIOutlet ("AgeLabelA")]
		public UILabel AgeLabelA {
			get;
			set;
		}

		[UIOutlet ("AgeLabelB")]
		public UILabel AgeLabelB {
			get;
			set;
		}

		[UIOutlet ("AgeLabelC")]
		public UILabel AgeLabelC {
			get;
			set;
		}

		[UIOutlet ("AgeLabelD")]
		public UILabel AgeLabelD {
			get;
			set;
		}

		[UIOutlet ("ViewExitButton")]
		public ExitButton ViewExitButton {
			get;
			set;
		}

		[UIOutlet ("Background")]
		public UISprite Background {
			get;
			set;
		}
		#endregion



		#region actions

		/// <summary>
		/// Builds "day/month/year" from the item each grid's UICenterOnChild has centred. Day and
		/// year use the label text, but month uses the label's object name (for example "07"),
		/// because ViewDidLoad replaces the month text with a localized name.
		/// </summary>
		private string GetValueFromGrid ()
		{
			GameObject valueDay = DayGrid.GetComponent<UICenterOnChild> ().centeredObject;
			UILabel labelDay = valueDay.GetComponent<UILabel> ();
			GameObject valueMonth = MonthGrid.GetComponent<UICenterOnChild> ().centeredObject;
			UILabel labelMonth = valueMonth.GetComponent<UILabel> ();
			GameObject valueYear = YearGrid.GetComponent<UICenterOnChild> ().centeredObject;
			UILabel labelYear = valueYear.GetComponent<UILabel> ();
			return labelDay.text + "/" + labelMonth.name + "/" + labelYear.text;
		}

		/// <summary>
		/// Age in whole years. Both dates become yyyy.MMdd numbers and the difference is truncated.
		/// For example, today as X.0315 and a birth of (X-24).0701 differ by 23.9614, which gives
		/// 23 because that birthday has not come yet this year. An unparsable selection gives 0.
		/// </summary>
		private int GetAge ()
		{
			DateTime outDate;
			string selected = GetValueFromGrid ();
			if (DateTime.TryParseExact (selected, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out outDate)) {
				// Formatting and parsing both use the invariant culture, so the decimal separator
				// is '.' whatever the device locale.
				double today = double.Parse (DateTime.Now.ToString ("yyyy.MMdd", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
				double birthdate = double.Parse (outDate.ToString ("yyyy.MMdd", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
				int age = (int)(today - birthdate);
				return age;
			} 
			return 0;
		}

		[UIAction ("ConfirmButtonPressed")]
		public void ConfirmButtonPressed ()
		{
			DateTime outDate;
			string selected = GetValueFromGrid ();
			// Exact dd/MM/yyyy parsing rejects impossible days such as 31/02, and those go to the
			// same invalid-date popup as future dates.
			if (DateTime.TryParseExact (selected, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out outDate)) {
				if (outDate.Ticks > DateTime.Now.Ticks) {
					Elvator.UI.Master.UIMasterController.Instance.ShowPopup ("#DateOfBirthPopupInvalidDateTitle", "#DateOfBirthPopupInvalidDateBody", null, "#PopupGenericOkButton");
				} else {
					// The age is sent as an "AgeSuccess/<age>" page view before the date is stored
					// and OnDone runs.
					AnalyticsCom analytics = ComRepository.GetAnalyticsCOMInstance ();
					int age = GetAge ();
					analytics.SendDefaultOpenPage("AgeSuccess/" + age.ToString());
					UpdateDateOfBirthInformation (outDate);
					if (OnDone != null) {
						OnDone ();
					}
				}
			} else {
				Elvator.UI.Master.UIMasterController.Instance.ShowPopup ("#DateOfBirthPopupInvalidDateTitle", "#DateOfBirthPopupInvalidDateBody", null, "#PopupGenericOkButton");
			}
			// The raw selection is logged on every path, valid or not.
			MisaTro.Services.Debug.LogInfo (selected, MisaTro.Services.Debug.LogTag.Untagged);
		}

		/// <summary>
		/// Does nothing when dob or Request is null. Confirm always passes a value, so in practice
		/// only a missing Request skips the store.
		/// </summary>
		private void UpdateDateOfBirthInformation (DateTime? dob)
		{
			if (dob == null)
				return;
			if (this.Request == null)
				return;
			this.Request.Dob = dob.Value;
		}
		#endregion


		/// <summary>
		/// Returns a vertical offset of cellHeight times the target item's index, and also centres
		/// that child directly. The targets are today's day (index Day-1), today's month (Month-1),
		/// or the year 12 before now, counted from 1900. For example, with cellHeight 40 the year
		/// offset is 40 * (current year - 1912). The choice depends on the grid's name being
		/// "Year", "Month" or "Day"; any other name gives 0.
		/// </summary>
		private Vector3 GetGridPosition (UIGrid grid)
		{
			float moveFactor;
			if (grid.name == "Year") {
				int center = 12;
				moveFactor = grid.cellHeight * (DateTime.Now.Year - 1900 - center);
				YearGrid.GetComponent<UICenterOnChild> ().CenterOn (FindFromGrid (YearGrid, (DateTime.Now.Year - center).ToString ()));
				UnityEngine.Debug.Log ("year " + FindFromGrid (YearGrid, (DateTime.Now.Year - center).ToString ()).name);
			} else if (grid.name == "Month") {
				moveFactor = grid.cellHeight * (DateTime.Now.Month - 1);
				MonthGrid.GetComponent<UICenterOnChild> ().CenterOn (FindFromGrid (MonthGrid, ShiftRight (DateTime.Now.Month)));
			} else if (grid.name == "Day") {
				moveFactor = grid.cellHeight * (DateTime.Now.Day - 1);
				DayGrid.GetComponent<UICenterOnChild> ().CenterOn (FindFromGrid (DayGrid, ShiftRight (DateTime.Now.Day)));
			} else {
				moveFactor = 0;
			}
			return new Vector3 (0, moveFactor, 0);
		}

		/// <summary>
		/// Zero-pads to two digits to match the grid child names: 7 gives "07" and 12 gives "12".
		/// </summary>
		private string ShiftRight (int i)
		{
			string txt;
			if (i < 10) {
				txt = "0" + i;
			} else {
				txt = i.ToString ();
			}
			return txt;
		}

		/// <summary>
		/// Looks up a direct child by name and returns null when no child matches.
		/// </summary>
		private Transform FindFromGrid (UIGrid Grid, string labelStr)
		{
			return Grid.transform.Find (labelStr);
		}

		protected override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			ConfigController cc = ControllerRepository.GetConfigControllerInstance ();
			// Exactly four entries select the four-circle prefab; any other count loads the
			// five-circle one.
			string[] ageRestrictions = cc.AgeRestrictions.Split (',');
			dynamicColors = cc.DynamicAgeColors;

			GameObject ageColors = null;
			if (ageRestrictions.Length == 4) {
				GameObject res = Resources.Load<GameObject> (pathFourCircleLayoutPrefab);

				if (res == null)
					throw new System.InvalidOperationException ("Your resource failed to load. Bad path or you forgot to put it in Resources folder. Path was: " + pathFourCircleLayoutPrefab);

				ageColors = (GameObject)GameObject.Instantiate (res);
			} else {
				GameObject res = Resources.Load<GameObject> (pathFiveCircleLayoutPrefab);


				if (res == null)
					throw new System.InvalidOperationException ("Your resource failed to load. Bad path or you forgot to put it in Resources folder. Path was: " + pathFiveCircleLayoutPrefab);

				ageColors = (GameObject)GameObject.Instantiate (res);
			}



			// Attaches the instance under AgeRestrictionParent with unit scale and no offset.
			ageColors.transform.parent = AgeRestrictionParent.transform;
			ageColors.transform.localScale = Vector3.one;
			ageColors.transform.localPosition = Vector3.zero;

			AgeRestrictionCircleLayout layout = ageColors.GetComponent<AgeRestrictionCircleLayout> ();
			// Each circle label shows the localized text of the entry at the same index, so the
			// prefab may not have more labels than there are entries.
			for (int i=0; i<layout.circleLabels.Length; i++) {
				UILabel label = layout.circleLabels [i];
				label.text = LocalizationCenter.Localize (ageRestrictions [i]);
			}

			// Runs after the prefab instance is attached and before the outlets below are read.
			RescanFornNewOutlets ();


			// Picks the padding widget for four or five entries. It is first sized to
			// AgeRestrictionParent, then all four anchors target that parent with zero offsets and
			// are refreshed, so its edges follow the parent's edges.
			UIWidget paddingWidget = null;
			if (ageRestrictions.Length == 4) {
				paddingWidget = FourCirclesParentObject.GetComponent<UIWidget> ();
			} else if (ageRestrictions.Length == 5) {
				paddingWidget = FiveCirclesParentObject.GetComponent<UIWidget> ();
			}


			// set it to fit the fake one
			
			UIWidget originalWidget = AgeRestrictionParent.GetComponent<UIWidget> ();
						
			paddingWidget.SetAnchor (AgeRestrictionParent.transform);
						
			paddingWidget.width = originalWidget.width;
			paddingWidget.height = originalWidget.height;
			
			UnityEngine.Debug.Log ("@@@ widget " + paddingWidget.width + " " + paddingWidget.height);
			
			
			paddingWidget.ResetAnchors ();
			
			paddingWidget.topAnchor.target = null;
			paddingWidget.bottomAnchor.target = null;
			
			
			paddingWidget.rightAnchor.target = AgeRestrictionParent.transform;
			paddingWidget.leftAnchor.target = AgeRestrictionParent.transform;
			
			paddingWidget.bottomAnchor.target = AgeRestrictionParent.transform;
			paddingWidget.topAnchor.target = AgeRestrictionParent.transform;
			
			
			paddingWidget.leftAnchor.absolute = 0;
			paddingWidget.rightAnchor.absolute = 0;
			
			paddingWidget.topAnchor.absolute = 0;
			paddingWidget.bottomAnchor.absolute = 0;
			
			paddingWidget.ResetAndUpdateAnchors ();
			
			
			
			UnityEngine.Debug.Log ("@@@ Log widget " + paddingWidget + " AgeRestrictionParent.transform " + AgeRestrictionParent.transform + " -Z " + paddingWidget.leftAnchor);
			
			
			// Caches every circle's texture color at alpha 1 and 0.25, starts all circles
			// darkened, and parses the limits that Update compares against.
			if (dynamicColors) {
			
			
				if (ageRestrictions.Length == 4) {
			
					sprites [0] = AgeGroup1.GetComponentInChildren<UITexture> ();
					sprites [1] = AgeGroup2.GetComponentInChildren<UITexture> ();
					sprites [2] = AgeGroup3.GetComponentInChildren<UITexture> ();
					sprites [3] = AgeGroup4.GetComponentInChildren<UITexture> ();
			
					highlighted [0] = SetAlphaChannelFor (AgeGroup1, 1f);
					highlighted [1] = SetAlphaChannelFor (AgeGroup2, 1f);
					highlighted [2] = SetAlphaChannelFor (AgeGroup3, 1f);
					highlighted [3] = SetAlphaChannelFor (AgeGroup4, 1f);
			
					darkened [0] = SetAlphaChannelFor (AgeGroup1, 0.25f);
					darkened [1] = SetAlphaChannelFor (AgeGroup2, 0.25f);
					darkened [2] = SetAlphaChannelFor (AgeGroup3, 0.25f);
					darkened [3] = SetAlphaChannelFor (AgeGroup4, 0.25f);
										
					FourCirclesParentObject.gameObject.SetActive (true);
			
				} else if (ageRestrictions.Length == 5) {
			
					sprites [0] = AgeGroup5_1.GetComponentInChildren<UITexture> ();
					sprites [1] = AgeGroup5_2.GetComponentInChildren<UITexture> ();
					sprites [2] = AgeGroup5_3.GetComponentInChildren<UITexture> ();
					sprites [3] = AgeGroup5_4.GetComponentInChildren<UITexture> ();
					sprites [4] = AgeGroup5_5.GetComponentInChildren<UITexture> ();
			
					highlighted [0] = SetAlphaChannelFor (AgeGroup5_1, 1f);
					highlighted [1] = SetAlphaChannelFor (AgeGroup5_2, 1f);
					highlighted [2] = SetAlphaChannelFor (AgeGroup5_3, 1f);
					highlighted [3] = SetAlphaChannelFor (AgeGroup5_4, 1f);
					highlighted [4] = SetAlphaChannelFor (AgeGroup5_5, 1f);
			
					darkened [0] = SetAlphaChannelFor (AgeGroup5_1, 0.25f);
					darkened [1] = SetAlphaChannelFor (AgeGroup5_2, 0.25f);
					darkened [2] = SetAlphaChannelFor (AgeGroup5_3, 0.25f);
					darkened [3] = SetAlphaChannelFor (AgeGroup5_4, 0.25f);
					darkened [4] = SetAlphaChannelFor (AgeGroup5_5, 0.25f);
			
					FiveCirclesParentObject.gameObject.SetActive (true);
				}
			
				for (int index = 0; index < sprites.Length; index++) {
					if (sprites [index] != null) {
						sprites [index].color = darkened [index];
					}
				}
			
				highlightedLabel = AgeLabelD.color;
				darkenedLabel = highlightedLabel;
				darkenedLabel [3] = 0.25f;
							
				int number;
				for (int age = 0; age < ageRestrictions.Length; age++) {
				
					// A non-numeric entry becomes limit 0, which every age reaches.
					bool success = int.TryParse (ageRestrictions [age], out number);
					if (success) {
						ageLimit [age] = number;
					} else {
						ageLimit [age] = 0;
					}
				
				}
			}
			
			
			// Month labels get localized names from #Month01 to #Month12, whatever dynamicColors
			// is. Their object names stay the padded numbers that GetValueFromGrid reads.
			for (int i =1; i<=12; i++) {
				string txt = ShiftRight (i);
				UILabel label = FindFromGrid (MonthGrid, txt).GetComponent<UILabel> ();
				label.text = LocalizationCenter.Localize ("#Month" + txt);
			}
		}

		protected void SetupGridsPosition ()
		{
			// Springs each scroll panel to its GetGridPosition offset at strength 8.
			SpringPanel.Begin (DayScrollPanel.transform.gameObject, GetGridPosition (DayGrid), 8);
			SpringPanel.Begin (MonthScrollPanel.transform.gameObject, GetGridPosition (MonthGrid), 8);
			SpringPanel.Begin (YearScrollPanel.transform.gameObject, GetGridPosition (YearGrid), 8);
		}

		protected override void ViewDidShow ()
		{
			base.ViewDidShow ();

			// Unity's Invoke calls SetupGridsPosition by name 0.1 s later, so renaming that method
			// breaks the grid placement.
			this.Invoke ("SetupGridsPosition", 0.1f);
			
			// With the title shown, the title, lower subtitle and exit button are on and the upper
			// subtitle is off. Without the title it is the reverse.
			TitleText.enabled = ShouldShowTitle;
			SubTitleLowerText.enabled = ShouldShowTitle;
			
			SubTitleText.enabled = !ShouldShowTitle;
			
			ConfirmChevron.gameObject.SetActive (ShouldShowChevron);

			ViewExitButton.enabled = ShouldShowTitle;
		}

		/// <summary>
		/// Returns a copy of the first child UITexture's color with a new alpha. Color is a struct,
		/// so the texture itself keeps its color.
		/// </summary>
		private Color SetAlphaChannelFor (UIWidget nextWidget, float alpha)
		{
			
			UITexture texture = nextWidget.GetComponentInChildren<UITexture> ();
			Color color = texture.color;
			
			color.a = alpha;
			return color;
		}
		
		
		/// <summary>
		/// Throws when pageIndex is not below totalPages (index 2 of 2 pages fails). Negative
		/// indexes are not checked.
		/// </summary>
		public void Setup (Action onDone, bool shouldShowTitle, bool shouldShowChevron, int pageIndex, int totalPages)
		{
			if (pageIndex >= totalPages) {
				throw new System.InvalidOperationException ("pageIndex cannot be >= total pages");
			}
			
			this.OnDone = onDone;
			
			this.ShouldShowTitle = shouldShowTitle;
			this.ShouldShowChevron = shouldShowChevron;
			
			this.PageIndex = pageIndex;
			this.TotalPages = totalPages;
			
			
		}

		protected override void OnAppReskin (UIPalette basePalette)
		{
			ElvatorPalette palette = (ElvatorPalette)basePalette;
			
			// The confirm button is tinted keyHue, and its text and chevron take
			// navigationBackground.
			ElvatorColors.TintLabelledButton (ConfirmButton, palette.keyHue, ConfirmButtonText, palette.navigationBackground, ConfirmChevron, palette.navigationBackground);
			
			TitleText.color = palette.navigationBackground;
			SubTitleText.color = palette.primaryCopy;
			SubTitleLowerText.color = palette.primaryCopy;
			
			// Page dots use keyHue for the current page and shallowBackground for the others.
			PageDotColorActive = palette.keyHue;
			PageDotColorInactive = palette.shallowBackground;
			
			Background.color = palette.deepBackground;
		}
		
		/// <summary>
		/// Runs only while the view is activated and dynamic colors are on. It recomputes the age
		/// and recolors at most once every 0.25 s.
		/// </summary>
		public void Update ()
		{
					if(!IsViewActivated ())
						return;
					
					if (dynamicColors) {			
			
					timer += Time.deltaTime;
					if(timer > period)
					{
					timer = 0;
					int age = GetAge();
					
					// Circle 0 is always lit. Circle 4, present only in the five-circle layout,
					// lights only when the age reaches limits 1 to 4.
					sprites[0].color = highlighted[0];
					if (sprites[4] != null) {
						if (age >= ageLimit[1] && age >= ageLimit[2] && age >= ageLimit[3] && age >= ageLimit[4]) {
							sprites[4].color = highlighted[4];
						} else {
							sprites[4].color = darkened[4];
						}
					}
					// choose by this
					if (age >= ageLimit[1]) {
						
						// Circles 1 to 3 and labels B to D light in order: a higher one lights
						// only when the lower limits are also reached. For example, with entries
						// 0,7,12,16 an age of 9 lights circle 1 and label B but darkens circles 2
						// and 3 and labels C and D.
						sprites[1].color = highlighted[1];
						AgeLabelB.color = highlightedLabel;
						
						if (age >= ageLimit[2]) {
							
							sprites[2].color = highlighted[2];
							AgeLabelC.color = highlightedLabel;
							
							if (age >= ageLimit[3]) {
								sprites[3].color = highlighted[3];						
								AgeLabelD.color = highlightedLabel;
							}
							else {
								sprites [3].color = darkened [3];
								AgeLabelD.color = darkenedLabel;
							}
							
						
						} else {
							sprites [2].color = darkened [2];
							sprites [3].color = darkened [3];
							
							AgeLabelC.color = darkenedLabel;
							AgeLabelD.color = darkenedLabel;
						}
					
					} else {
						// Below limit 1, circles 1 to 3 and labels B to D are all darkened. Label
						// A is never changed here.
						sprites [1].color = darkened [1];
						sprites [2].color = darkened [2];
						sprites [3].color = darkened [3];
						
						AgeLabelB.color = darkenedLabel;
						AgeLabelC.color = darkenedLabel;
						AgeLabelD.color = darkenedLabel;							
					}
					
				}
			}
		}
	}
}
