/*
 * Shows an on-screen button that, when pressed, builds the core controller, resets storage and
 * then runs a list of BaseTest coroutines one after another, logging each result and a final
 * tally. OnGUI triggers BeginTesting, which sets up the controller stack on the main thread and
 * then hands the list to the RunTests coroutine. A flag on the component makes the setup and run
 * happen at most once per instance.
 */
#define LOG_INFO
using TaldeVex.Core.Controller;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MisaTro.Services;
using Elvator.Business.Domain;
using Elvator.Business.Native;
using MisaTro.Model;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;
using Jalnomex.Tests;
using Debug = MisaTro.Services.Debug;

namespace TaldeVex.Core.Test
{
    public class TestRunner : MonoBehaviour
    {
        /// <summary>
        /// Unity can call OnGUI several times per frame; GUI.Button returns true only for the
        /// click, and BeginTesting's flag absorbs any later clicks.
        /// </summary>
        void  OnGUI ()
        {
            GUI.Label (new Rect (100, 500, 400, 100), "Does this help?");
            if (GUI.Button(new Rect(100, 100, 400, 100), "Run Tests"))
            {
                BeginTesting();
            }
        }

        private void BeginTesting()
        {
            // Returns early on every press after the first, so the controller is not rebuilt and
            // storage is not reset again while tests are running.
            if (_testingBegun)
            {
                return;
            }

            _testingBegun = true;

            List<BaseTest> tests = CreateTests();
            _hold = tests;
            Debug.LogInfo("Prerun: tests = " + _hold, Debug.LogTag.Untagged);

            Debug.LogInfo("Prerun: creating frontend factory on main thread...", Debug.LogTag.Untagged);
            FrontendFactory frontendFactory = new FrontendFactory();
            Debug.LogInfo("Prerun: creating core controller on main thread...", Debug.LogTag.Untagged);
            CoreController coreController = new CoreController(frontendFactory, frontendFactory.GetPersistentDataPath());

            // Order matters here: the controller is initialized, then registered, and only then is
            // the storage controller looked up through the repository and reset.
            coreController.Initialize();
            ControllerRepository.RegisterCoreController(coreController);
            ControllerRepository.GetStorageControllerInstance().ResetStorage();

            StartCoroutine(RunTests(tests));
        }

        private List<BaseTest> CreateTests()
        {
            Debug.LogInfo("Prerun: creating tests...", Debug.LogTag.Untagged);
            List<BaseTest> tests = new List<BaseTest>();

            return tests;
        }

        private IEnumerator RunTests(List<BaseTest> tests)
        {
            Debug.LogInfo(this, "Started running tests...");
            int passed = 0;
            int potentialPasses = 0;
            int notApplicable = 0;

            foreach (BaseTest test in tests)
            {
                /* Container object to pass to result to the coroutine */
                TestResultContainer resultContainer = new TestResultContainer();

                /* Run test */
                bool finishedWithoutException = false;
                try
                {
                    // Waits until the test's own coroutine finishes; finishedWithoutException
                    // becomes true only when control comes back here normally, so any other exit
                    // from the try block leaves it false and the finally records a failure.
                    yield return StartCoroutine(test.Execute(resultContainer));
                    finishedWithoutException = true;
                }
                finally
                {
                    if (!finishedWithoutException)
                    {
                        resultContainer.Result = new TestResult(false, "Exception, but cannot log because obliterated by monobehavior coroutine.\nPlease try catch within test to debug.");
                    }
                }

                // A test that completes without setting Result is still logged and counted as a
                // failure, instead of causing a null dereference below.
                if (resultContainer.Result == null)
                {
                    resultContainer.Result = new TestResult(false, "Null result! Test logic failure.");
                }

                /* Log */
                Debug.LogInfo(this, string.Empty + test.GetType().Name + ": " + resultContainer.Result.ToString());

                /* Record */
                switch (resultContainer.Result.Success)
                {
                    // Only SUCCEEDED and FAILED count toward the total, and NOT_APPLICABLE is
                    // tallied apart; for results succeeded, failed and not applicable, the summary
                    // reads passed 1 of 2, with 1 not applicable.
                    case TestResult.ResultType.SUCCEEDED:
                        passed++;
                        potentialPasses++;
                        break;
                    case TestResult.ResultType.FAILED:
                        potentialPasses++;
                        break;
                    case TestResult.ResultType.NOT_APPLICABLE:
                        notApplicable++;
                        break;
                }

                /* Wait a bit */
                yield return new WaitForSeconds(1);
            }

            /* Done */
            Debug.LogInfo(this, "Finished running tests... passed " + passed + " of " + potentialPasses + " tests. Not applicable tests: " + notApplicable);
            yield break;
        }

        private List<BaseTest> _hold;
        private bool _testingBegun = false;
    }
}
