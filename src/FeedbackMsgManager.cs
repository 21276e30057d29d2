/*
 * Shows pooled feedback messages as children of this object in a downward stack, and closes the
 * gap when one of them reports its end.
 */
using UnityEngine;
using System.Collections.Generic;

public class FeedbackMsgManager : MonoBehaviour {
	public List<FeedbackMsg> messages;
	public GameObject feedbackMsgPrefab;

	public void ShowMessage(string _message, Vector3 _coinPos, float _extraCoins) {
		FeedbackMsg feedbackMsg = PoolManager.Get<FeedbackMsg>(feedbackMsgPrefab, transform.position, transform.rotation);
		feedbackMsg.transform.parent = transform;
		// Each message already listed pushes the new one 64 units lower, so with two showing the
		// offset is -128.
		feedbackMsg.ShowMessage(_message, -messages.Count * 64, _coinPos, _extraCoins);
		feedbackMsg.onMessageEnd += OnMessageEnd;
		messages.Add(feedbackMsg);
	}

	public void OnMessageEnd(FeedbackMsg _msg) {
		_msg.onMessageEnd -= OnMessageEnd;
		messages.Remove(_msg);
		foreach(FeedbackMsg msg in messages) {
			msg.transform.position += Vector3.up * 64;
		}
	}
}
