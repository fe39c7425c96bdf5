/*
 * Shows an upper-cased message in a sliced-sprite bubble for five seconds, then deactivates the
 * object. Init reactivates it, restarts the timer and sizes the sprite from the text's estimated
 * mesh bounds; the context-menu entries call Init and Update with sample strings to check the
 * layout in the editor.
 */
using UnityEngine;

public class ChatBubble : MonoBehaviour {
	public tk2dTextMesh textfield;
	public tk2dSlicedSprite sprite;
	public float spriteBaseHeight = 47;
	public float spriteHeightPerLine = 17;
	private float startTime;
	private float lifetime = 5;
	
	public float charWidth = 0;
	public float charWidthAdd;
	public float textLineHeight;
	
	private void Awake() {
		startTime = Time.time;
	}

	// Update is called once per frame
	void Update () {
		if((Time.time-startTime) > lifetime)
			gameObject.SetActive(false);
	}
	
	public void Init(string message) {
		message = message.ToUpper();
		gameObject.SetActive(true);
		startTime = Time.time;

		textfield.text = message;
		
		Bounds textMeshBounds = textfield.GetEstimatedMeshBoundsForString(message);
		Vector2 nDimensions = sprite.dimensions;
		Vector3 textPosition = textfield.transform.localPosition;
		// Flooring bounds height over textLineHeight counts lines: with textLineHeight 20, a
		// 45-unit-high text counts 2 lines, giving a bubble height of 47 + 17 × 2 = 81 with the
		// default sizes.
		int lineCount = Mathf.FloorToInt(textMeshBounds.size.y/textLineHeight);
		nDimensions.y = spriteBaseHeight+spriteHeightPerLine*lineCount;

		nDimensions.x = (textMeshBounds.size.x+charWidthAdd)*0.5f;
		sprite.dimensions = nDimensions;
		textfield.transform.localPosition = textPosition;
	}
	
	[ContextMenu("Test message 'one liner text'")]
	private void Test() {
		Init("One Liner text");
		Update();
	}
	[ContextMenu("Test message 'word'")]
	private void Test4() {
		Init("word");
		Update();
	}
	[ContextMenu("Test message 'word x2'")]
	private void Test3() {
		Init("word x2");
		Update();
	}
	[ContextMenu("Test message 'two liner text with extra line'")]
	private void Test2() {
		Init("Two liner text with extra line");
		Update();
	}	
	[ContextMenu("Test message 'two liner text with extra line and maybe even a third or a fourth?'")]
	private void Test5() {
		Init("Test message 'two liner text with extra line and maybe even a third or a fourth?");
		Update();
	}
	

}
