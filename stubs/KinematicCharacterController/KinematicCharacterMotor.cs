// Stand-in of the Kinematic Character Controller package's motor (Asset Store, not served), written
// for this project's scripts; not the package's code. It does no collision solving: it moves its
// transform where it is told.
using UnityEngine;

namespace KinematicCharacterController
{
    public class KinematicCharacterMotor : MonoBehaviour
    {
        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            transform.SetPositionAndRotation(position, rotation);
        }
    }
}
