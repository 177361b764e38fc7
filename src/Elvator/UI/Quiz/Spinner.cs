/*
 * Spins its transform about the z axis at a fixed rate every frame. It starts at 0 degrees, and
 * Reset returns it there.
 */
using UnityEngine;

namespace Elvator.UI.Quiz
{
    public class Spinner : MonoBehaviour 
    {
        private float _timer;
        private float _period = 1.0f;
        private float _eulerAnglePerPeriod = -6.0f;

        // Use this for initialization
        void Start()
        {
            transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        }


        // Update is called once per frame
        void Update()
        {
            _timer += Time.deltaTime;

            if(_timer >= _period)
            {
                _timer = 0.0f;
            }

            // The rate is _eulerAnglePerPeriod degrees per _period seconds, which is -6 degrees
            // per second by default. A 0.5 s frame therefore turns it by -3 degrees.
            float newEulerAngle = transform.localEulerAngles.z + _eulerAnglePerPeriod * (Time.deltaTime / _period);
            if(newEulerAngle > 360f)
            {
                newEulerAngle -= 360f;
            }

            transform.localEulerAngles = new Vector3(0f, 0f, newEulerAngle);

        }

        public void Reset()
        {
            transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        }

    }
    

}
