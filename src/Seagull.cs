/*
 * Moves a gull each frame by its flight velocity plus a knock velocity added by wrench forces. A
 * wrench hit stuns it, adds one to the model's gullsSmashed and lets gravity pull the knock
 * velocity downward each frame. Once it falls fallDistance below the height it had at Start, it is
 * put back at that height with the knock cleared, and it flies again. Start also adds it to the
 * game controller's seagull list, and CanBeWrenched refuses while it is stunned.
 */
using UnityEngine;

/// <summary>
/// A gull flying across the race. A wrench knocks it down, and it flies again once it has fallen
/// out of sight.
/// </summary>
public class Seagull : MonoBehaviour, IWrenchTarget {
	
	public SurfGameController gameController;
	public tk2dSpriteAnimator animator;
	
	public float radius = 20f;
	public float radiusInflater = 20f;
	public Vector3 flyVector = new Vector3(-150f, 0f, 0f);
	public float fallGravity = -800f;
	public float fallDistance = 400f;
	
	private bool isStunned;
	private Vector3 knockVector;
	private float flyY;
	
	void Start () {
		flyY = transform.position.y;
		gameController.seagulls.Add(this);
		animator.Play("Fly");
	}
	
	void Update () {
		transform.position += (flyVector + knockVector) * Time.deltaTime;
		
		if (isStunned) {
			knockVector.y += fallGravity * Time.deltaTime;
			// Example: starting at y 100 with fallDistance 400, it resets once below -300.
			if (transform.position.y < flyY - fallDistance) {
				isStunned = false;
				knockVector = Vector3.zero;
				transform.position = new Vector3(transform.position.x, flyY, transform.position.z);
				animator.Play("Fly");
			}
		}
	}
	
	public float Radius {
		get {
			return radius;
		}
	}
	
	public float RadiusInflater {
		get {
			return radiusInflater;
		}
	}
	
	public bool UseUpperCollider () {
		return true;
	}
	
	public Vector3 WorldPos () {
		return transform.position;
	}
	
	public void ReceiveWrenchForce (Vector3 deltaForce) {
		knockVector += deltaForce;
	}
	
	public bool GetWrenched (float damage) {
		isStunned = true;
		GameModel.GetInstance().gullsSmashed++;
		animator.Play("Stunned");
		return true;
	}
	
	public bool CanBeWrenched () {
		return !isStunned;
	}
}
