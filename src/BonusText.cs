/*
 * Shows a bonus message that flashes between its colour and a 7% darker shade, drifts with
 * accelerating motion and destroys itself after lifetime seconds, clearing the game controller's
 * lastBonusText if it still points here. Init sets the text, scale and both colours.
 */
using UnityEngine;

public class BonusText : MonoBehaviour {
	public tk2dTextMesh textMesh;
	public tk2dTextMesh shadowText;
	
	public float frames;
	public float lastFrames;
	float startTime;
	
	public Vector3 riseVector = new Vector3(0, -2, 0);
	public Vector3 riseDeltaVector = new Vector3(0, -2, 0);
	
	Color colorOne;
	Color colorTwo;
	
	public float flashSpeed = 10;
	public float lifetime = 4;

	// Use this for initialization
	void Start () {
		frames = 0;
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		frames += Time.deltaTime;
		// At flashSpeed 10 the colour swaps every 0.1 seconds.
		if (Mathf.FloorToInt(frames * flashSpeed) % 2 == 0)
		{
			textMesh.color = colorTwo;
		}
		else
		{
			textMesh.color = colorOne;
		}
		
		lastFrames = frames;
		
		// Dividing deltaTime by 1/60 makes riseVector a step per 60 fps frame at any frame rate.
		transform.position += riseVector * (Time.deltaTime/(1f/60f));
		riseVector += riseDeltaVector * Time.deltaTime;
		
		if (Time.time - startTime > lifetime)
		{
			if (SurfGameController.instance.lastBonusText == this)
			{
				SurfGameController.instance.lastBonusText = null;
			}
			
			Destroy(gameObject);
		}
	}
	
	public void Init(string message, Color color, float scale)
	{
		textMesh.text = message;
		shadowText.text = message;
		textMesh.scale = new Vector2(textMesh.scale.x * scale, textMesh.scale.y * scale);
		shadowText.scale = textMesh.scale;
		colorOne = color;
		colorTwo = color * 0.93f;
	}
}
