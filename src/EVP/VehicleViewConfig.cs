/*
 * Inspector-set view values for a vehicle: look-at and driver transforms plus minimum height,
 * distance, height, damping and minimum distance, with no behavior of its own.
 */
using UnityEngine;
namespace EVP
{
    public class VehicleViewConfig : MonoBehaviour
    {
        public Transform lookAtPoint;

        public Transform driverView;

        public float viewMinHeight = 0f;
        public float viewDistance = 10f;
        public float viewHeight = 3.5f;
        public float viewDamping = 3;
        public float viewMinDistance = 3.8f;
    }
}
