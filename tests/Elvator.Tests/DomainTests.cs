/*
 * Exercises the domain layer on the controllers of the shared GameServer fixture. Each test reads
 * through ControllerRepository or through a fresh controller of its own. The tests check the
 * config values and the customisation overlay, the player's age and gender rules, and that
 * personal data survives a new PlayerController. They turn hand-written server JSON into Campaign
 * and BasketItem objects through MiniJson and TypeStrengthener, fill text placeholders, and time a
 * fixed-rate task. Tests that change shared state, such as the current culture or the
 * customisation file, put it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Elvator.Business.Convert;
using Elvator.Business.Domain.Response;
using MisaTro.Model;
using MisaTro.Tools;
using MisaTro.Utilities;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using Xunit;

namespace Elvator.Tests
{
    /// <summary>
    /// Domain jobs through the program's own code: config with its locale overlay, the player's
    /// personal data rules and storage, server JSON to domain objects, placeholders, the scheduler.
    /// They share the app of the GameServer fixture (ControllerRepository holds one of each controller).
    /// </summary>
    [Collection("GameServer")]
    public class DomainTests
    {
        /// <summary>
        /// Passed to the converter as the engine base path, and the asserts expect relative asset
        /// paths to be appended to it: "/assets/pop.png" is expected to become EnginePath +
        /// "/assets/pop.png".
        /// </summary>
        private const string EnginePath = "http://127.0.0.1:1/game-engine";

        public DomainTests(GameServerFixture fixture)
        {
            // xUnit builds a new instance for each test, so this runs before every test in the
            // class.
            fixture.Attach();
        }

        [Fact]
        public void ConfigReadsResourcesWithLocaleOverlay()
        {
            // This is a separate instance from the one in ControllerRepository, initialized here
            // so the asserts read its values from a fresh load.
            var config = new ConfigController();
            config.Initialize();

            Assert.Equal("ANDROID", config.ClientType);
            Assert.Equal(1, config.GameGroupId);
            Assert.True(config.IsGenderRequired);
            Assert.Equal(12, config.GetConfigValueInt("PlayerController.MinAgeLimit"));
            Assert.Equal("en_GB", config.DefaultLocale);
            Assert.Equal("English (UK)", config.languageName);
            // Only the scheme and host are fixed, so the assert leaves the port open.
            Assert.StartsWith("http://127.0.0.1:", config.GameEngineFullPath);

            // On a phone whose culture writes a decimal comma, customisation campaign 1.5 and then 2 both apply.
            StorageController storage = ControllerRepository.GetStorageControllerInstance();
            // The customisation file sits under the storage controller's persistence path and
            // directory. Its text is kept so the finally block can write it back after the
            // campaign updates below change it.
            string file = storage.ApplicationPersistancePath + "/" + storage.GetStorageDirectory() + "/config_file_app_customisation.txt";
            string saved = File.ReadAllText(file);
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // de-DE writes a decimal comma, so this tests version "1.5" under a culture that
                // would read it differently. The test expects both versions to apply and the later
                // "2" to be the value read back.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                foreach (string version in new[] { "1.5", "2" })
                {
                    var setting = new CampaignConfiguration { key = "Test.CampaignVersion", value = version };
                    config.UpdateConfigFileFromAppCustomisationCampaign(new Campaign { Version = version, CampaignConfigurations = new SerializableList<CampaignConfiguration> { setting } });
                }
                // Reloads the overlay from the file, so the value read next comes from what the
                // updates wrote.
                config.ReadAppCustomisedConfigFile(true);
                Assert.Equal("2", config.GetConfigValueText("Test.CampaignVersion"));
            }
            finally
            {
                // Restores the culture and the file even when an assert fails, so later tests see
                // the original state.
                CultureInfo.CurrentCulture = culture;
                File.WriteAllText(file, saved);
            }
        }

        [Fact]
        public void PersonalDataRulesAndPersistenceAcrossRestart()
        {
            PlayerController players = ControllerRepository.GetPlayerControllerInstance();
            // Worked example: a date of birth 20 years and 2 days ago gives age 20, and the 2
            // extra days keep this year's birthday already past.
            Assert.Equal(20, players.CalculateAge(DateTime.Now.AddYears(-20).AddDays(-2)));
            // The limit matches PlayerController.MinAgeLimit = 12 in the config test: 11 is
            // rejected and 12 is accepted.
            Assert.False(players.ValidateAge(11));
            Assert.True(players.ValidateAge(12));
            Assert.False(players.ValidateGenderChoice(Player.GenderChoice.UNSET));
            Assert.True(players.ValidateGenderChoice(Player.GenderChoice.FEMALE));

            DateTime dob = DateTime.Today.AddYears(-30).AddDays(-3);
            // UpdatePersonalData is expected to return false for an underage date and for an UNSET
            // gender, and true only when both rules pass.
            Assert.False(players.UpdatePersonalData(DateTime.Today.AddYears(-10), Player.GenderChoice.FEMALE, true));
            Assert.False(players.UpdatePersonalData(dob, Player.GenderChoice.UNSET, true));
            Assert.True(players.UpdatePersonalData(dob, Player.GenderChoice.FEMALE, true));
            Assert.Equal(30, players.Age);

            // A fresh PlayerController with Initialize is expected to reload the stored date,
            // gender and activation. A date 30 years and 3 days back gives age 30 again.
            var restarted = new PlayerController();
            restarted.Initialize();
            Assert.Equal(dob, restarted.PlayerDOB);
            Assert.Equal(Player.GenderChoice.FEMALE, restarted.PlayerGender);
            Assert.True(restarted.IsActivatedOnClient());
            Assert.Equal(30, restarted.Age);
        }

        /// <summary>
        /// MiniJson yields a Dictionary&lt;string, object&gt; for a JSON object, and
        /// TypeStrengthener maps it onto T. The cast fails if the top-level JSON is not an object.
        /// </summary>
        private static T Parse<T>(string json)
        {
            return (T)TypeStrengthener.Convert((Dictionary<string, object>)MiniJson.Deserialize(json), typeof(T));
        }

        [Fact]
        public void ServerJsonBecomesCampaignContentAndBasketItem()
        {
            // The content JSON is shared by the campaign and the basket item, so both parsers read
            // the same content.
            const string content = @"{""contentId"": 5001, ""details"": {""title"": ""Free popcorn"", ""contentType"": ""COUPON"",
                ""representationFormat"": ""QR_CODE"", ""unlockAfterInMin"": 5, ""contentSetId"": ""set-popcorn"", ""logo"": ""/assets/pop.png""},
                ""gPS"": {""LocationSpecific"": false}}";
            var update = Parse<GetCampaignsUpdateResponse>(@"{""Status"": {""ReturnCode"": ""SUCCESS"", ""Description"": ""SUCCESS""},
                ""CampaignsUpdate"": {""CampaignInfo"": [{""Config"": {""CampaignId"": 301, ""State"": ""LIVE""}, ""Campaign"": {
                ""campaignId"": 301, ""details"": {""version"": ""2.5"", ""title"": ""Night Train"", ""endDate"": ""2099-12-31T23:59:59"", ""featureOrdering"": 3},
                ""triggers"": [{""triggerId"": 1001, ""details"": {""triggerType"": ""AUDIOCUE"", ""triggerCueId"": ""4711"", ""requiredConfidenceLevel"": ""2""}}],
                ""contents"": [" + content + "]}}]}}");
            Assert.Equal("SUCCESS", update.Status.ReturnCode);

            // Takes the raw campaign from the first CampaignInfo entry, together with the engine
            // path and client type used for asset URLs.
            Campaign campaign = CampaignDataConverter.ParseCampaign(update.CampaignsUpdate.CampaignInfo[0].Campaign, EnginePath, "ANDROID");
            Assert.Equal(301, campaign.CampaignId);
            Assert.Equal("2.5", campaign.Version);
            Assert.Equal("Night Train", campaign.Title);
            Assert.Equal(2099, campaign.EndDate.Year);
            Assert.Equal(TriggerType.AUDIOCUE, campaign.Triggers[0].TriggerType);
            Assert.Equal("4711", campaign.Triggers[0].TriggerCueId);
            // The JSON gives "2" as a string, and the test expects the integer 2.
            Assert.Equal(2, campaign.Triggers[0].RequiredConfidenceLevel);
            // Contents are keyed by contentId.
            Content popcorn = campaign.Contents[5001];
            Assert.Equal(ContentType.COUPON, popcorn.ContentType);
            Assert.Equal(RepresentationFormat.QR_CODE, popcorn.RepresentationFormat);
            // The content's JSON has no campaign id, so the test expects the converter to copy in
            // 301 from the enclosing campaign.
            Assert.Equal(301, popcorn.CampaignId);
            Assert.Equal(EnginePath + "/assets/pop.png", popcorn.Logo.Name);

            var synch = Parse<GetBasketSynchResponse>(@"{""Status"": {""ReturnCode"": ""SUCCESS""}, ""BasketItems"": [{
                ""BasketId"": {""SerialId"": 7, ""BasketId"": ""app-1"", ""ContentId"": 5001}, ""Content"": " + content + @",
                ""Details"": {""Status"": ""ACTIVE"", ""TriggerTime"": ""1700000000000"", ""TriggerId"": 1001, ""Coupon"": true,
                ""CouponCode"": ""POP-0007"", ""CouponStatus"": ""DELIVERED"", ""Consumed"": false, ""SerialNo"": ""7"", ""ContentSetId"": ""set-popcorn""}}],
                ""SynchDetails"": {""SynchTimeStamp"": ""1700000000500""}}");
            BasketItem item = CampaignDataConverter.ParseBasketItem(synch.BasketItems[0], null, EnginePath, "ANDROID");
            Assert.Equal(new BasketItemCacheId("app-1", 5001, 7, "set-popcorn"), item.BasketItemId);
            Assert.Equal(BasketItemStatus.ACTIVE, item.BasketItemStatus);
            Assert.Equal(1001, item.TriggerId);
            // Worked example: trigger time 1700000000000 ms plus unlockAfterInMin 5 × 60000 ms
            // gives an unblock time of 1700000300000 ms.
            Assert.Equal(1700000000000 + 5 * 60000, DateTimeUtils.GetEpochTime(item.UnblockDate));
            // The JSON gives no expiry, and the test expects DateTime.MaxValue.
            Assert.Equal(DateTime.MaxValue, item.ExpiryDate);
            Assert.Equal("POP-0007", item.Coupon.CouponCode);
            Assert.Equal(RedeemStatus.DELIVERED, item.Coupon.RedeemStatus);
            Asset barcode = item.Coupon.Barcode;
            Assert.Equal(AssetType.IMAGE, barcode.Type);
            // For a QR_CODE coupon, the barcode is expected to be image data that starts with the
            // first four bytes of the PNG signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, barcode.Data[..4]);
        }

        [Fact]
        public void PlaceHoldersTakePlayerAndContentValues()
        {
            var content = new Content { Title = "Free popcorn" };
            var filling = new Dictionary<PlaceHolderKey, string> { { PlaceHolderKey.CAMPAIGN_SCORE, "120" } };
            // Placeholders sit between ![{ and }]!. The spaced, upper-case CAMPAIGN.SCORE is
            // expected to match the CAMPAIGN_SCORE key, player.GameGroupId is expected to give 1,
            // and the unknown content.nothing is expected to vanish.
            string text = CampaignPropertyPlaceHolderHelper.ReplacePlaceHolders(
                "Group ![{player.GameGroupId}]!: ![{content.title}]! scored ![{ CAMPAIGN.SCORE }]!![{content.nothing}]!",
                filling, ControllerRepository.GetPlayerControllerInstance(), content);
            Assert.Equal("Group 1: Free popcorn scored 120", text);
        }

        /// <summary>
        /// Counts with Interlocked because Execute may run on a scheduler thread while the test
        /// reads Runs.
        /// </summary>
        private class CountingTask : ITask
        {
            public int Runs;

            public bool Execute()
            {
                Interlocked.Increment(ref Runs);
                return true;
            }
        }

        [Fact]
        public void ScheduleRunsTaskAtFixedRate()
        {
            var schedule = new ScheduleController();
            schedule.Initialize();
            var task = new CountingTask();
            // A 100 ms interval is expected to be refused with ArgumentException, while 300 ms is
            // accepted below.
            Assert.Throws<ArgumentException>(() => schedule.ScheduleTaskAtFixedRate(task, "too fast", 100));

            TimedTask timed = schedule.ScheduleTaskAtFixedRate(task, "tick", 300);
            // In 2500 ms at 300 ms, about 8 runs fit. The range 3..12 leaves room for timer
            // jitter.
            Thread.Sleep(2500);
            schedule.AbortAllTasks();
            // This wait lets any run already under way finish before the count is taken. The later
            // 800 ms, longer than two periods, checks that no run follows AbortAllTasks.
            Thread.Sleep(500);
            int runs = task.Runs;
            Assert.InRange(runs, 3, 12);
            // The TimedTask's own count is expected to equal the number of runs the task saw.
            Assert.Equal(runs, timed.ExecutionsCount);
            Thread.Sleep(800);
            Assert.Equal(runs, task.Runs);
        }
    }
}
