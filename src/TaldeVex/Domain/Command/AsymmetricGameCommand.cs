/*
 * Declares a GameCommand subtype that adds no members; it passes its game controller, game
 * instance id and campaigns controller straight to the base constructor.
 */
using UnityEngine;
using TaldeVex.Domain.Exception;
using TaldeVex.Core.Controller;
using MisaTro.Model;
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command
{
    public class AsymmetricGameCommand : GameCommand
    {
        public AsymmetricGameCommand (GameController gameController, GameInstanceId gameInstanceId, CampaignsController campaignsController)
            : base (gameController, gameInstanceId, campaignsController)
        {
        }
    }
}
