// Stand-ins for the camera scripts: components with only the fields the missions set.
using UnityEngine;

public class RCCCarCamera : MonoBehaviour {
	public Transform playerCar;
}

public class RCCCameraOrbit : MonoBehaviour {
	public Transform target;
}
