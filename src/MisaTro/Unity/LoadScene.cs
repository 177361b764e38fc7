/*
 * Loads scene sceneIndex once period seconds pass after Awake; Update repeats the call every frame
 * thereafter.
 */
using UnityEngine;

namespace MisaTro.Unity
{
    public class LoadScene : MonoBehaviour
    {
        public float period = 1f;
        private float _timer;
        public int sceneIndex = 1;

        void Awake()
        {
            _timer = 0;
        }

        void Update()
        {
            _timer += Time.deltaTime;
            if (_timer >= period)
            {
                Application.LoadLevel(sceneIndex);
            }
        }
    }
}
