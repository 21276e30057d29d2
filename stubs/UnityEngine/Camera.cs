// Stand-in for the Unity engine: Camera, perspective and orthographic projection between world, viewport and screen (draws nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private bool hasCustomProjection;
		private Matrix4x4 customProjection;

		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float depth;
		public int cullingMask = -1;
		public TransparencySortMode transparencySortMode;

		public static Camera main
		{
			get
			{
				foreach (Camera camera in Live())
				{
					if (camera.gameObject.tag == "MainCamera")
					{
						return camera;
					}
				}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = Live();
				list.Sort((_a, _b) => _a.depth.CompareTo(_b.depth));
				return list.ToArray();
			}
		}

		private static List<Camera> Live()
		{
			List<Camera> list = new List<Camera>();
			foreach (Camera camera in FindObjectsOfType<Camera>())
			{
				if (camera.enabled && camera.gameObject.activeInHierarchy)
				{
					list.Add(camera);
				}
			}
			return list;
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		/// <summary>
		/// Aspect is always worked out from the pixel rect in this stub and cannot be set, unlike
		/// Unity, where setting it overrides the ratio until ResetAspect.
		/// </summary>
		public float aspect
		{
			get
			{
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (hasCustomProjection)
				{
					return customProjection;
				}
				if (orthographic)
				{
					float halfWidth = orthographicSize * aspect;
					return Matrix4x4.Ortho(-halfWidth, halfWidth, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
				}
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
			set
			{
				customProjection = value;
				hasCustomProjection = true;
			}
		}

		public void ResetProjectionMatrix()
		{
			hasCustomProjection = false;
		}

		public Matrix4x4 worldToCameraMatrix
		{
			get { return cameraToWorldMatrix.inverse; }
		}

		public Matrix4x4 cameraToWorldMatrix
		{
			get { return Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1f, 1f, -1f)); }
		}

		public Vector3 WorldToViewportPoint(Vector3 _position)
		{
			Vector3 eye = worldToCameraMatrix.MultiplyPoint(_position);
			Vector4 clip = projectionMatrix * new Vector4(eye.x, eye.y, eye.z, 1f);
			return new Vector3((clip.x / clip.w + 1f) * 0.5f, (clip.y / clip.w + 1f) * 0.5f, -eye.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 _position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(_position));
		}

		public Vector3 ViewportToScreenPoint(Vector3 _position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + _position.x * r.width, r.y + _position.y * r.height, _position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 _position)
		{
			Rect r = pixelRect;
			return new Vector3((_position.x - r.x) / r.width, (_position.y - r.y) / r.height, _position.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 _position)
		{
			Vector3 near = Unproject(_position, -1f);
			Vector3 far = Unproject(_position, 1f);
			float t = (-_position.z - near.z) / (far.z - near.z);
			return cameraToWorldMatrix.MultiplyPoint(Vector3.LerpUnclamped(near, far, t));
		}

		public Vector3 ScreenToWorldPoint(Vector3 _position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(_position));
		}

		public Ray ViewportPointToRay(Vector3 _position)
		{
			Matrix4x4 toWorld = cameraToWorldMatrix;
			Vector3 near = toWorld.MultiplyPoint(Unproject(_position, -1f));
			Vector3 far = toWorld.MultiplyPoint(Unproject(_position, 1f));
			return new Ray(near, far - near);
		}

		public Ray ScreenPointToRay(Vector3 _position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(_position));
		}

		private Vector3 Unproject(Vector3 _viewport, float _ndcZ)
		{
			Vector4 p = projectionMatrix.inverse * new Vector4(_viewport.x * 2f - 1f, _viewport.y * 2f - 1f, _ndcZ, 1f);
			return new Vector3(p.x / p.w, p.y / p.w, p.z / p.w);
		}
	}
}
