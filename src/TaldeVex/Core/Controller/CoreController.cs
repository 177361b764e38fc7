/*
 * Gives the application one object for core services. It carries the frontend factory that
 * ControllerRepository uses to build the resources and device controllers, and keeps the
 * persistence path given at construction. It also starts next-game lookup and basket sync on
 * background threads and forwards URLs to Unity.
 */
using Elvator.Business.Control.Controller;
using Elvator.Business.Control.Interface;
using System;
using System.Threading;
using TaldeVex.Domain.Model;
using UnityEngine;
using MisaTro.Services;
using Elvator.Core;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// Controls the core services.
    /// </summary>
    public class CoreController : IBaseController
    {
        /// <summary>
        /// The empty initializer is replaced by the constructor argument, which nothing here checks
        /// for null.
        /// </summary>
        private readonly String applicationPersistancePath = String.Empty;

        /// <summary>
        /// Only the constructor assigns this. ControllerRepository reads it when it first builds
        /// the resources and device controllers.
        /// </summary>
        public IFrontendFactory FrontendFactory { get; private set; }
        public CoreController(IFrontendFactory frontendFactory, String applicationPersistancePath)
        {
            FrontendFactory = frontendFactory;
            this.applicationPersistancePath = applicationPersistancePath;
        }

        public void Initialize()
        { }

        #region game
        /// <summary>
        /// Maps the category to a format and delegates. The lookup runs asynchronously, so this
        /// returns before any next game is known and passes nothing back.
        /// </summary>
        public void GetNextGame(long? gameId, GameCategory gameCategory)
        {
            GetNextGame(
              gameId,
              GameFormat.GetGameFormat(gameCategory)
            );
        }

        private void GetNextGame(long? gameId, GameFormat gameFormat)
        {

            MisaTro.Services.Debug.LogInfo("GetNextGame");
            try
            {
                // The flow controller is fetched inside the thread body, so on first use it is
                // also created there. The symmetric flow controller handles every format passed
                // in.
                Thread newTh = new Thread(() => { ControllerRepository.GetGameFlowControllerSymmetricInstance().GetNextGame(gameId, gameFormat); });
                newTh.Start();
                // Registered with the debug info after Start and labelled with the game id; a null
                // id adds nothing to the label.
                AppController.Instance.debugInfo.AddThread(newTh, "GetGameFlowControllerSymmetricInstance.GetNextGame " + gameId);
            }
            catch (Exception)
            {
                // Only failures while creating, starting or registering the thread land here. An
                // exception thrown inside the thread body is not caught by this block.
                UnityEngine.Debug.Log(">>Thread error");
            }



        }

        #endregion

        #region basket

        public void InitBasketSynch()
        {
            // Binding the method group evaluates GetBasketControllerInstance on the calling
            // thread, so only InitBasketSynch itself runs in the background.
            RunInBackground(ControllerRepository.GetBasketControllerInstance().InitBasketSynch);

        }

        #endregion

        /// <summary>
        /// The thread is neither joined nor observed, so the action's completion or exception is
        /// not reported back to the caller.
        /// </summary>
        private void RunInBackground(System.Action action)
        {
            try
            {
                var th = new Thread(()=> { action.Invoke(); });
                th.Start();
                AppController.Instance.debugInfo.AddThread(th, "CoreController RunInBackground");
            }
            catch (Exception)
            {
                UnityEngine.Debug.Log(">>Thread error");
              
            }
        }
        public String ApplicationPersistancePath
        {
            get
            {
                return applicationPersistancePath;
            }
        }

        /// <summary>
        /// Returns false without calling Unity for a null or empty URL. True only means the URL was
        /// handed to Application.OpenURL.
        /// </summary>
        public bool OpenURL(String url)
        {
            if (String.IsNullOrEmpty(url))
            {
                return false;
            }
            UnityEngine.Application.OpenURL(url);
            return true;
        }
    }
}
