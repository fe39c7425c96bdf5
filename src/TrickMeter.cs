/*
 * Shows the player's progress toward the sunset race's next trick reward as a bar that fills
 * smoothly and hides itself after 1.5 seconds without change. When the bar is full or a coin
 * frenzy is running, a label appears and the label and bar flash. During a frenzy the bar shows
 * the remaining frenzy time instead.
 */
using UnityEngine;

public class TrickMeter : MonoBehaviour {

  public PlayerSurfer playerSurfer;
  public SunsetRaceController sunsetRaceController;
  
  public tk2dTextMesh label;
  public tk2dSlicedSprite barBG;
  public tk2dSlicedSprite bar;
  
  Color barColor;
  Color barFlashColor;
  
  Color labelColor1;
  Color flashColor1;
  
  Color labelColor2;
  Color flashColor2;

  float currentValue; // goes from 0..1
  float showLifetime;
  bool isShowing;
  
  void Start() {
    barColor = bar.color;
    // Flash colors are the originals darkened to 85%, so the flash toggles between two shades of
    // the same color.
    barFlashColor = barColor * 0.85f;
    
    label.gameObject.SetActive(false);
    
    labelColor1 = label.color;
    labelColor2 = label.color2;
    flashColor1 = labelColor1 * 0.85f;
    flashColor2 = labelColor2 * 0.85f;
    
    bar.gameObject.SetActive(false);
    barBG.gameObject.SetActive(false);
  }

  void Update() {
    float val = playerSurfer.surfer.totalTrickPoints 
      + playerSurfer.surfer.currentTrickPoints 
      + playerSurfer.surfer.trickGrabPoints;
    
    // Banked, in-progress and grab points together are compared with the threshold, so tricks
    // still underway already fill the bar.
    var target = Mathf.Clamp01(val/sunsetRaceController.nextTrickReward);
  
    // The hide timer only counts down once the bar has caught up with its target and is not full.
    // A full bar keeps resetting it to 1.5 and stays visible.
    if (Mathf.Abs(currentValue - target) < 1e-06f && currentValue < 1) {
      showLifetime -= Time.deltaTime;
    }
    else {
      showLifetime = 1.5f;
    }
    
    
    // Filling at 0.5 per second means going from empty to full takes 2 seconds.
    currentValue = Mathf.MoveTowards(currentValue, target, Time.deltaTime * 0.5f);
      
    
    if (showLifetime <= 0 && isShowing) {
      isShowing = false;
      bar.gameObject.SetActive(false);
      barBG.gameObject.SetActive(false);
      label.gameObject.SetActive(false);
      // The colors are restored on hide so the bar never reappears stuck on a flash shade.
      label.color = labelColor1;
      label.color2 = labelColor2;
      bar.color = barColor;
    }
    else if (showLifetime > 0 && !isShowing) {
      isShowing = true;
      bar.gameObject.SetActive(true);
      barBG.gameObject.SetActive(true);
    }
    
    if (sunsetRaceController.isCoinFrenzy) {
      // The countdown starts at frenzyLength and falls, so the bar drains from full to empty over
      // the frenzy.
      currentValue = sunsetRaceController.frenzyCountdown / sunsetRaceController.frenzyLength;
    }
    
    var barDimen = bar.dimensions;
    // Six units are always kept as the minimum width. With a background 106 wide and a value of
    // 0.5, the bar is 6 + 0.5 × 100 = 56.
    barDimen.x = 6 + (currentValue * (barBG.dimensions.x - 6));
    bar.dimensions = barDimen;
    
    //update flashy things
    if (currentValue >= 1 || sunsetRaceController.isCoinFrenzy) {
      label.gameObject.SetActive(true);
      // Colors switch every fourth frame, so the flash speed depends on frame rate.
      if (Time.frameCount % 4 == 0) {
        if (label.color == labelColor1) {
          label.color = flashColor1;
          label.color2 = flashColor2;
          bar.color = barFlashColor;
        }
        else {
          label.color = labelColor1;
          label.color2 = labelColor2;
          bar.color = barColor;
        }
      }
    }
    else {
      label.gameObject.SetActive(false);
    }
  }
}
