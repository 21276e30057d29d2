using UnityEngine;

public class FpsCounter2 : MonoBehaviour
{
	float frameTime;

	// Use this for initialization
	void Start () 
	{
		frameTime = Time.deltaTime;  	
		Application.targetFrameRate = 60;	
	}

	// Update is called once per frame
	void Update () 
	{
		float speed = 0.1f;
		frameTime = frameTime * (1 - speed) + Time.deltaTime*speed;
	}

	public void OnGUI()
	{
		float fps = 1.0f / frameTime;
		string gui_Text= string.Format("{0:F2} FPS", fps);
		GUI.Label(new Rect(Screen.width -70, 0 , 70, 30), gui_Text);
	}
}
