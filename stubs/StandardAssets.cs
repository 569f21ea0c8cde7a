// Stand-ins for the Standard Assets car controller and car camera. There is no physics here:
// the car only rolls forward at speed while it is driven, and the camera only keeps its target.
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class CarUserControl : MonoBehaviour
    {
        public float speed;
        public bool stopped = true;

        /// <summary>True: the car holds still and takes no driving input; false: it drives.</summary>
        public void StopCar(bool stop) { stopped = stop; }

        void Update()
        {
            if (!stopped) transform.position += transform.rotation * Vector3.forward * speed * Time.deltaTime;
        }
    }
}

namespace UnityStandardAssets.Cameras
{
    public class AutoCam : MonoBehaviour
    {
        public Transform target;

        public void SetTarget(Transform newTransform) { target = newTransform; }
    }
}
