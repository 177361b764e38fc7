using System.Collections;
using System.Text;
using MisaTro.Tests.Integration;
using MisaTro.Services;
using Elvator.Business.Domain.Response;
using Elvator.Business.Domain;
using MisaTro.Utilities;
using System.Collections.Generic;
using System;

namespace Elvator.Business.Tests.Integration
{
   /// <summary>
   /// Concrete subclass of MisaTro.Tests.Integration.BaseTest that 
   /// represents a integration test for GetCampaignsJSON.
   /// </summary>
   public class GetCampaignsJsonTest : BaseTest
   {
      #region Class Constants
      /// <summary>
      /// URL to request "Get Campaigns JSON" call for testing.
      /// </summary>
	   public static string testUrl = "http://devtest.example/game-engine/campaign/getCampaignsUpdate/" +
	   "applicationId=YOUR_APPLICATION_ID?" + "campaignId=52&version=1.4&testMode=DRAFT";
      #endregion

      #region Overriden Run
      protected override IEnumerator Run()
      {         
         // Perform request
   	   var wait = true;
		   byte[] rawData = null;
  	   	Web.PerformRequestAsync(testUrl, 0
			   , delegate(string url, byte[] raw) 
			   {
				   rawData = raw;
				   wait = false;
			   });

		   // Wait for call to completed
		   while (wait) yield return null;
		
		   // Verify non null
		   Assert.That(rawData != null);
		   
		   // Decode
		   var serverData = Encoding.UTF8.GetString(rawData);
		   
		   // Verify non null or empty
		   Assert.IsNotNullOrEmpty(serverData);

		   // Deserialise into a dictionary
		   var dict = MiniJson.Deserialize(serverData) as Dictionary<string, object>;
		   
		   // Convert into response object, using help from the TypeStrengthener
		   var response = (BaseResponse)TypeStrengthener.Convert(dict, typeof(GetCampaignsUpdateResponse));
		   
		   // Verify the conversion was successful
		   Assert.That(response != null);
  		   
  		   Debug.LogWarning("Response object type after conversion = " + response.GetType().Name, Debug.LogTag.Untagged);
  		    		   
		   // Verify that the right type was created
		   Assert.That(response is GetCampaignsUpdateResponse);

		   // Verify that campaigns came back (an error reply has none)
		   var update = ((GetCampaignsUpdateResponse)response).CampaignsUpdate;
		   Assert.That(update != null && update.CampaignInfo != null && update.CampaignInfo.Count > 0);
      }
      #endregion
   }
}
