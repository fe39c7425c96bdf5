using UnityEngine;

/// <summary>
/// Shows the equipped hat, board and weapon on a player figure; a null animation hides its part.
/// </summary>
public class PlayerAnimChanger : MonoBehaviour {
	
	public tk2dSpriteAnimator hatAnimator;
	public tk2dSpriteAnimator boardAnimator;
	public tk2dSpriteAnimator underBoardAnimator;
	public tk2dSpriteAnimator weaponAnimator;
	
	// Set up in Awake, so a surfer's Start already finds its board clip.
	void Awake () {
		UpdateEquipment();
	}
	
	public void UpdateEquipment () {
		GameModel model = GameModel.GetInstance();
		ShowAnim(hatAnimator, SurfGear.hatAnimLookup[model.EquippedHat]);
		ShowAnim(boardAnimator, SurfGear.boardAnimLookup[model.EquippedBoard]);
		ShowAnim(underBoardAnimator, SurfGear.boardUnderAnimLookup[model.EquippedBoard]);
		ShowAnim(weaponAnimator, SurfGear.weaponAnimLookup[model.EquippedWeapon]);
	}
	
	void ShowAnim (tk2dSpriteAnimator animator, string clipName) {
		if (animator == null) {
			return;
		}
		animator.gameObject.SetActive(clipName != null);
		if (clipName != null) {
			animator.Play(clipName);
		}
	}
}
