/*
 * Checks the date-of-birth year wheel on the phone's screen. OpenDateOfBirth taps through
 * onboarding and waits until the wheel's SpringPanel is disabled, meaning its movement has ended.
 * SeenYears then lists the year labels that the scroll panel reports visible, which is the NGUI
 * culling the test depends on.
 */
using System;
using System.Linq;
using Elvator.UI.DoB;
using Elvator.UI.Master;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Elvator.Tests
{
    /// <summary>
    /// The phone's screen on the date-of-birth wheels: a tapped wheel item is centred (UICenterOnClick), and only
    /// the items inside a clipping panel's region are seen, as NGUI culls them.
    /// </summary>
    [Collection("GameServer")]
    public class HostTests
    {
        private readonly GameServerFixture fixture;

        public HostTests(GameServerFixture fixture)
        {
            this.fixture = fixture;
        }

        private static DateOfBirthViewController OpenDateOfBirth(AppDriver app)
        {
            // Two taps on the onboarding button lead to the date-of-birth step.
            app.Tap("ButtonImage");
            app.Tap("ButtonImage");
            var dob = ((DateOfBirthFlowController)UIControllerLibrary.Instance.DateOfBirth.Controller).dateOfBirth;
            // The grid must exist and the spring must have stopped. Labels read while it is still
            // moving would give the wrong window.
            Assert.True(app.RunUntil(() => dob.YearGrid != null && dob.YearScrollPanel.GetComponent<SpringPanel>() is SpringPanel s && !s.enabled), "no settled date of birth wheels");
            return dob;
        }

        private static string[] SeenYears(DateOfBirthViewController dob)
        {
            // Visibility is judged by the year scroll panel, which clips, not by the content
            // panel.
            return dob.YearGrid.GetComponentsInChildren<UILabel>().Where(l => dob.YearScrollPanel.IsVisible(l)).Select(l => l.text).ToArray();
        }

        [Fact]
        public void TheYearWheelShowsOnlyTheYearsRoundItsCentre()
        {
            using var app = new AppDriver(fixture);
            DateOfBirthViewController dob = OpenDateOfBirth(app);
            // The wheel starts twelve years back and shows five years round it, so for 2030 that
            // is 2016 through 2020.
            int centre = DateTime.Now.Year - 12;
            Assert.Equal(Enumerable.Range(centre - 2, 5).Select(y => y.ToString()), SeenYears(dob));
            // the view's own panel only constrains (ConstrainButDontClip): it culls nothing, not even 1900 far above it
            Assert.Equal(UIDrawCall.Clipping.ConstrainButDontClip, dob.ContentPanel.clipping);
            Assert.True(dob.ContentPanel.IsVisible(dob.YearGrid.transform.Find("1900").GetComponent<UILabel>()));
        }

        [Fact]
        public void ATappedYearIsCentredAndConfirmed()
        {
            using var app = new AppDriver(fixture);
            DateOfBirthViewController dob = OpenDateOfBirth(app);
            int tapped = DateTime.Now.Year - 14;
            UICamera.Notify(dob.YearGrid.transform.Find(tapped.ToString()).gameObject, "OnClick", null);
            Assert.True(app.RunUntil(() => !dob.YearScrollPanel.GetComponent<SpringPanel>().enabled));
            Assert.Equal(tapped.ToString(), dob.YearGrid.GetComponent<UICenterOnChild>().centeredObject.name);
            // After the tap the window of five years is centred on the tapped year, two years
            // either side.
            Assert.Equal(Enumerable.Range(tapped - 2, 5).Select(y => y.ToString()), SeenYears(dob));
            app.Tap("ConfirmButton");
            Assert.True(app.Visible("FemaleButton"));
        }
    }
}
