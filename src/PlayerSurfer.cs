using UnityEngine;
using System.Collections;

/// <summary>
/// The player's input. Keys stand for touching the screen: the left and right sides turn the surfer,
/// both at once swing the wrench, and the middle held down is the trick. The surfer's camera follows
/// it, and its bail ends the race.
/// </summary>
public class PlayerSurfer : MonoBehaviour {
	
	public SurferController surfer;
	
	public KeyCode leftKey = KeyCode.LeftArrow;
	public KeyCode rightKey = KeyCode.RightArrow;
	public KeyCode middleKey = KeyCode.UpArrow;
	
	public float cameraLeadX = 200f;
	public float bailEndDelay = 2f;
	
	// Also set by the tutorial, which presses the sides for the player.
	[HideInInspector]
	public bool leftIsDown;
	[HideInInspector]
	public bool rightIsDown;
	
	private bool bothWereDown;
	
	public float SurfSpeed {
		get {
			return surfer.surfSpeed;
		}
		set {
			surfer.surfSpeed = value;
		}
	}
	
	void Start () {
		surfer.OnBail += OnBail;
	}
	
	void Update () {
		if (surfer.gameController.IsPaused) {
			return;
		}
		
		bool left = leftIsDown || Input.GetKey(leftKey);
		bool right = rightIsDown || Input.GetKey(rightKey);
		
		if (left && right) {
			if (!bothWereDown) {
				surfer.SwingWrench();
			}
		}
		else if (left) {
			surfer.angle += surfer.TurnSpeed * Time.deltaTime;
		}
		else if (right) {
			surfer.angle -= surfer.TurnSpeed * Time.deltaTime;
		}
		bothWereDown = left && right;
		
		if (Input.GetKeyDown(middleKey)) {
			surfer.BeginTrick();
		}
		if (Input.GetKeyUp(middleKey)) {
			surfer.EndTrick();
		}
		
		Vector3 cameraPos = surfer.camera2D.transform.position;
		cameraPos.x = surfer.transform.position.x + cameraLeadX;
		surfer.camera2D.transform.position = cameraPos;
	}
	
	void OnBail () {
		if (!string.IsNullOrEmpty(surfer.bailMessage)) {
			surfer.ShowBonusText(surfer.bailMessage, surfer.transform.position, Color.red);
		}
		StartCoroutine(EndRace());
	}
	
	IEnumerator EndRace () {
		yield return new WaitForSeconds(bailEndDelay);
		surfer.gameController.AdvanceGame();
	}
}
