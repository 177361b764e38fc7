/*
 * Describes one campaign: details, triggers, contents, game formatting, a path-following game
 * setup, cities and configurations. The properties are lowercase and freely settable, and nothing
 * here checks them.
 */
using System.Collections.Generic;
using System.Text;
using Elvator.Business.Domain.Model;
using Elvator.Business.Domain.Model.Game;
using Elvator.Business.Domain.Model.PathFollowingGame;
using MisaTro.Tools;
using TaldeVex.Domain.Model;

namespace Elvator.Business.Domain.Response.Integration
{
	public class CampaignDef{
	
		public CampaignDef () {
		}
		
		public CampaignDetails details{
			set;
			get;
		}
		
		public List<CampaignTriggerDef> triggers{
			set;
			get;
		}

		public long campaignId{
			set;
			get;
		}
		
		public List<ContentDef> contents{
			set;
			get;
		}

		public GameFormatting gameFormatting {
			get;
			set;
		}

		public PathFollowingGameDef pathFollowingGameDef {
			get;
			set;
		}

		public SerializableList<City> cities {
			get;
			set;
		}

		public List<CampaignConfiguration> configurations { get; set;}
		
		/// <summary>
		/// Null lists are skipped, so a campaign with no triggers prints an empty Triggers part.
		/// Cities are appended to the same builder as contents, so they appear inside Contents.
		/// Configurations are not printed.
		/// </summary>
		public override string ToString(){
			var triggersBuilder = new StringBuilder( string.Empty);
			if(triggers != null)
			{
				foreach(CampaignTriggerDef tr in triggers)
				{
					triggersBuilder.Append(tr);
				}
			}
			
			var contentsBuilder = new StringBuilder( string.Empty);
			if(contents != null)
			{
				foreach(ContentDef c in contents)
				{
					contentsBuilder.Append(c);	
				}
			}
			if(cities != null)
			{
				foreach(City c in cities)
				{
					contentsBuilder.Append(c);	
				}
			}
			return string.Format("[Campaign: Triggers={0}, Contents={1}, CampaignId={2}, Details={3}, GameFormatting={4}, PathFollowingGameDef={5}]", triggersBuilder.ToString(), contentsBuilder.ToString(),campaignId, details == null?string.Empty: details.ToString(), gameFormatting == null?string.Empty:gameFormatting.ToString(), pathFollowingGameDef == null?string.Empty:pathFollowingGameDef.ToString()); 
		} 
	}
}
