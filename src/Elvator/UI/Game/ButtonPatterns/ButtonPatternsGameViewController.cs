#define LOG_WARNING

using System.Collections;
using System.Collections.Generic;
using Elvator.UI.Master;
using Elvator.UI.Shared;
using UnityEngine;
using JaldaTor.Control;
using Debug = MisaTro.Services.Debug;

namespace Elvator.UI.Game.ButtonPatterns
{
    public class ButtonPatternsGameViewController : UIViewControllerDynamic, INavBarStackable
    {
        #region Inspector Vars

        public const float BUTTON_FADE_TIME = .5f;
        
        public Gradient errorColour;
        public Color[] startColours;

        #endregion

        #region Isolated Vars

        private float countdownTime;
        private int countdownCount;
        private bool navBarShown = true;
        
        #endregion

        #region INavBarStackable

        public string NavBarTitle { get { return string.Empty; } }
        public UINavStackController NavController { get; set; }
        public void OnPush()
        {
            navBarShown = ((NavBar.NavBarViewController)UIControllerLibrary.Instance.NavBar.Controller).ViewInstafab.View.IsShowing;
            ((NavBar.NavBarViewController)UIControllerLibrary.Instance.NavBar.Controller).HideView();
        }
        public void OnPop()
        {
            if(navBarShown)
                ((NavBar.NavBarViewController)UIControllerLibrary.Instance.NavBar.Controller).ShowView();
        }
        public bool HideNavBarOnShow { get { return false; } }
        
        #endregion

        #region Outlets

        [UIOutlet("MainText")] public UILabel MainText { get; set; }
        [UIOutlet("Background")] public UITexture Background { get; set; }
        [UIOutlet("Button")] public UITexture Button { get; set; }
        [UIOutlet("ScoreText")] public UILabel ScoreText { get; set; }
        [UIOutlet("VideoScreen")] public UITexture VideoScreen { get; set; }
        [UIOutlet("FeedbackOverlay")] public UIPanel FeedbackOverlay { get; set; }
        [UIOutlet("FinishScreen")] public UIPanel FinishScreen { get; set; }
        [UIOutlet("ResultsScreen")] public UIPanel ResultsScreen { get; set; }
        [UIOutlet("FinalScoreText")] public UILabel FinalScoreText { get; set; }
        [UIOutlet("ContinueButton")] public UIButton ContinueButton { get; set; }
        [UIOutlet("WhiteScreen")] public UIPanel WhiteScreen { get; set; }
        [UIOutlet("WhiteScreenCol")] public TweenColor WhiteScreenCol { get; set; }
        
        #endregion

        #region Actions

        [UIAction("ContinuePressed")]
        public void ContinuePressed()
        {
            ((NavBar.NavBarViewController)UIControllerLibrary.Instance.NavBar.Controller).Stack.Pop();
        }
        
        #endregion

        #region UIViewController

        protected override void OnAppReskin(UIPalette basePalette)
        {
            var palette = (ElvatorPalette)basePalette;

            MainText.color = palette.keyHue;
        }

        #endregion

        #if LOG_WARNING
        private void Update()
        {
            if (countdownTime > 0f)
            {
                countdownTime -= Time.deltaTime;
                
                if (countdownTime <= 0f)
                {
                    SetFlash(startColours[1]);
                    countdownTime = 0f;
                }
                else if((int)countdownTime <= countdownCount)
                {
                    SetFlash(startColours[0]);
                    countdownCount = (int)countdownTime - 1;
                }
            }
        }
        #endif

        protected override void ViewDidShow()
        {
            base.ViewDidShow();
            
            ((ButtonPatternsGameFlowController)UIControllerLibrary.Instance.ButtonPatternsGameFlow.Controller).TriggetStart();

            ResultsScreen.gameObject.SetActive(false);
            FinishScreen.gameObject.SetActive(false);
            WhiteScreen.gameObject.SetActive(false);
        }

        protected override void ViewDidHide()
        {
            base.ViewDidHide();
            
            Screen.orientation = ScreenOrientation.Portrait;
        }
        
        public void SetCountdown(float duration)
        {
            Debug.LogWarning("CountdownTime: "+duration, Debug.LogTag.Untagged);
            countdownTime = duration;
            countdownCount = 2;
        }

        public void SetView(float score, bool buttonPressed = false, float pressAccuracy = -1f)
        {
            ScoreText.text = string.Format("Score:\n{0:000000.}", score);

            if (pressAccuracy >= 0f)
            {
                Color flashColor = errorColour.Evaluate(pressAccuracy);
                SetFlash(flashColor);
            }

            Button.gameObject.SetActive(buttonPressed);
        }

        public void SetFlash(Color flashColor)
        {
            #if LOG_WARNING
            Debug.LogWarning("Flashing: "+flashColor+"  at: "+Time.timeSinceLevelLoad, Debug.LogTag.Untagged);
            #endif
            WhiteScreenCol.value = flashColor;
            flashColor.a = 0f;
            WhiteScreen.gameObject.SetActive(true);
            TweenColor.Begin(WhiteScreenCol.gameObject, BUTTON_FADE_TIME, flashColor);
        }
        
        public void ShowResults(float score, float perfectScore)
        {
            ResultsScreen.gameObject.SetActive(true);
            ResultsScreen.GetComponent<TweenColor>().value = new Color(1f,1f,1f,1f);

            SetFlash(Color.white);
            
            ScoreText.GetComponent<TweenScale>().value = new Vector3(1.5f, 1.5f, 1.5f);
            TweenScale.Begin(ScoreText.gameObject, 1.2f, Vector3.one);

            FinalScoreText.text = string.Format("Score:\n{0:000000.}\n{1:0.0}%", score, (score*100f)/perfectScore);
        }

        public void ShowFinish()
        {
            FinishScreen.gameObject.SetActive(true);
            FinishScreen.GetComponent<TweenColor>().value = new Color(1f, 1f, 1f, 0f);
            TweenColor.Begin(FinishScreen.gameObject, 1f, new Color(1f, 1f, 1f, 1f));
        }
    }
}
