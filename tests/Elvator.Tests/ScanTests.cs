using System;
using System.Threading;
using MisaTro.Services;
using TaldeVex.Core.Controller;
using UnityEngine;
using Vuforia;
using Xunit;
using static Elvator.Services.ElvatorNotification;

namespace Elvator.Tests
{
    /// <summary>
    /// Issue 13: the camera of the AR/ARController prefab (the Vuforia stand-in) sees a target; the
    /// example campaign's AR target (campaign 102, cue poster_quiz) unlocks its content, a target of
    /// no campaign does nothing.
    /// </summary>
    [Collection("GameServer")]
    public class ScanTests
    {
        public ScanTests(GameServerFixture fixture)
        {
        }

        private static ContentUnlocked Scan(string target)
        {
            ContentUnlocked unlocked = null;
            var seen = new ManualResetEventSlim();
            NotificationCenter.NotificationHandler handler = n => { unlocked = (ContentUnlocked)n; seen.Set(); };
            NotificationCenter.AddObserver(handler, typeof(ContentUnlocked));
            try
            {
                VuforiaHost.Scan(target);
                seen.Wait(TimeSpan.FromSeconds(3));
                return unlocked;
            }
            finally
            {
                NotificationCenter.RemoveObserver(handler, typeof(ContentUnlocked));
            }
        }

        [Fact]
        public void ScanningTheCampaignsPosterUnlocksItsContentAndAnotherTargetNothing()
        {
            if (ControllerRepository.GetCampaignsControllerInstance().GetCampaignById(102) == null)
                Assert.True(ControllerRepository.GetCampaignsControllerInstance().UpdateCampaigns());
            GameObject ar = null;
            EngineHost.Post(() => ar = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("AR/ARController")));
            Assert.True(SpinWait.SpinUntil(() => ar != null, 2000));
            try
            {
                Assert.Null(Scan("some_other_poster"));
                ContentUnlocked unlocked = Scan("poster_quiz");
                Assert.NotNull(unlocked);
                Assert.Equal(5002, unlocked.content.Id);
            }
            finally
            {
                EngineHost.Post(() => UnityEngine.Object.Destroy(ar));
            }
        }
    }
}
