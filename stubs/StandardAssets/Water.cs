// Stand-in for Unity's standard-asset Water: a renderer that makes its refraction and reflection cameras once per viewing camera and draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class Water : MonoBehaviour
{
	private Dictionary<Camera, Camera> refractionCameras = new Dictionary<Camera, Camera>();
	private Dictionary<Camera, Camera> reflectionCameras = new Dictionary<Camera, Camera>();

	public void CreateWaterObjects(Camera _currentCamera, out Camera _refractionCamera, out Camera _reflectionCamera)
	{
		_refractionCamera = GetCamera(refractionCameras, _currentCamera, "Water Refr Camera");
		_reflectionCamera = GetCamera(reflectionCameras, _currentCamera, "Water Refl Camera");
	}

	/// <summary>
	/// Unlike the standard asset, each camera made here gets no render texture and only copies its
	/// viewer's position, rotation and field of view.
	/// </summary>
	private Camera GetCamera(Dictionary<Camera, Camera> _cameras, Camera _currentCamera, string _name)
	{
		Camera camera;
		if (!_cameras.TryGetValue(_currentCamera, out camera) || camera == null)
		{
			GameObject go = new GameObject(_name + " for " + _currentCamera.name);
			go.transform.parent = transform;
			go.transform.position = _currentCamera.transform.position;
			go.transform.rotation = _currentCamera.transform.rotation;
			camera = go.AddComponent<Camera>();
			camera.fieldOfView = _currentCamera.fieldOfView;
			camera.enabled = false;
			_cameras[_currentCamera] = camera;
		}
		return camera;
	}
}
