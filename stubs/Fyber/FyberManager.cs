// Stand-in for the Fyber ads SDK: a rewarded-video request is answered on the next frame with "not available", unless a test has set the next result.
using UnityEngine;

namespace FyberPlugin
{
	public class FyberManager : MonoBehaviour
	{
		public static AdResult nextResult;

		private static FyberManager instance;

		private bool requested;
		private AdResult answer;

		public static FyberManager Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject go = new GameObject("FyberManager");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<FyberManager>();
				}
				return instance;
			}
		}

		public void RewardedVideoRequest()
		{
			requested = true;
			answer = nextResult;
			nextResult = null;
		}

		private void Update()
		{
			if (!requested)
			{
				return;
			}
			requested = false;
			if (answer != null)
			{
				FyberCallback.RaiseAdFinished(answer);
			}
			else
			{
				FyberCallback.RaiseAdNotAvailable(AdFormat.REWARDED_VIDEO);
			}
		}
	}
}
