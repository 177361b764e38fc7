/*
 * Runs an integration test: enabling the object instantiates the adapters prefab, initialises its
 * four adapters, runs the subclass's Run coroutine and reports pass or fail; disabling destroys
 * the adapters. The web subclass checks that one request returns non-empty UTF-8 text.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using MisaTro.Services;
using MisaTro.Unity;

namespace MisaTro.Tests.Integration
{
	public abstract class BaseTest : MonoBehaviour
	{
		protected GameObject adapters;
		private bool tearingDown;

		protected abstract IEnumerator Run();

		public void OnEnable()
		{
			StartCoroutine(Begin());
		}

		IEnumerator Begin()
		{
			GameObject prefab = Resources.Load<GameObject>("Adapters");
			adapters = GameObject.Instantiate(prefab);

			adapters.GetComponent<DebugAdapter>().Init();
			adapters.GetComponent<DelayedActionAdapterUnity>().Init();
			adapters.GetComponent<ThreadMarshallAdapterUnity>().Init();
			adapters.GetComponent<WebAdapter>().Init();

			// Exceptions from Run, including failed assertions, are stored by the wrapper rather
			// than ending this coroutine.
			Coroutine<bool> routine = this.StartCoroutine<bool>(Run());
			yield return routine.coroutine;

			try
			{
				// Reading Value rethrows that stored exception; the empty branch exists only to
				// force the read.
				if(routine.Value)
				{
				}
			}
			catch(System.Exception e)
			{
				UnityEngine.Debug.LogException(e);
				IntegrationTest.Fail(gameObject);
				yield break;
			}

			// If the object was deactivated meanwhile, no pass is reported.
			if(!gameObject.activeInHierarchy) yield break;

			IntegrationTest.Pass(gameObject);
		}

		public void OnDisable()
		{
			TearDown();
		}

		protected virtual void TearDown()
		{
			if(tearingDown) return;
			tearingDown = true;

			if(adapters != null)
			{
				Destroy(adapters);
			}
		}
	}

	public class WebAdapterTest : BaseTest
	{
		public static string testUrl = "http://www.google.com";
		static int testRetries = 3;

		protected override IEnumerator Run()
		{
			bool wait = true;

			byte[] rawData = null;
			// The callback stores the bytes and clears wait, which the next loop polls once per
			// frame.
			Web.PerformRequestAsync(testUrl, testRetries, (url, raw) =>
			{
				rawData = raw;
				wait = false;
			});

			while(wait) yield return null;

			Assert.That(rawData != null);
			string serverData = Encoding.UTF8.GetString(rawData); 

			Assert.IsNotNullOrEmpty(serverData);
			MisaTro.Services.Debug.LogWarning(serverData, MisaTro.Services.Debug.LogTag.Untagged);
		}
	}
}
