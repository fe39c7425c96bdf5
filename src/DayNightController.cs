/*
 * Drives the sky's day-to-night look from one cycleValue in 0..1, which other code sets from
 * outside. Each frame the sun sprite sinks and a tint color is blended from a list of fade ranges.
 * The color is applied through a multiplier sprite that is shown only while the tint differs from
 * white.
 */
using UnityEngine;
using System.Collections.Generic;

public class DayNightController : MonoBehaviour 
{
  
  private bool isTinting = false;
  private Vector3 sunStartPos;
  private Vector3 sunReflectionStartPos;
  public float sunLowerY;
  
  public tk2dSprite sunSprite;
  public tk2dClippedSprite sunReflectionSprite;
  
  
  [System.Serializable]
  class TintItem {
    public float startFadeValue;
    public float endFadeValue;
    public Color color;
  }
  
  public tk2dSprite multiplierSprite;
  [SerializeField] List<TintItem> tintItems;
  
  public float cycleValue;
  
  // Use this for initialization
  void Start () {
  	sunStartPos = sunSprite.transform.localPosition;
  	sunReflectionStartPos = sunReflectionSprite.transform.localPosition;
    multiplierSprite.gameObject.SetActive(false);
  }
  
  // Update is called once per frame
  void Update () {
  	UpdateCycle();
  }
  
  public void UpdateCycle()
  {
    var v = sunSprite.transform.localPosition;
    // The sun's Y position is an offset from the height captured in Start, so this relies on Start
    // having run. For example, with sunLowerY 3 and cycleValue 0.5 the sun sits 1.5 units below
    // its start.
    v.y = sunStartPos.y - (sunLowerY * cycleValue);
    sunSprite.transform.localPosition = v;
    
    var targetColor = Color.white;
    for (var i = 0; i < tintItems.Count; ++i) {
      var tintItem = tintItems[i];
      // Items are blended in list order, so later items paint over earlier ones. InverseLerp
      // clamps, so an item at start 0.5 and end 0.7 gives f = 0.5 at cycle 0.6 and full color from
      // 0.7 on.
      if (cycleValue >= tintItem.startFadeValue) {
        var f = Mathf.InverseLerp(tintItem.startFadeValue, tintItem.endFadeValue, cycleValue);
        targetColor = Color.Lerp(targetColor, tintItem.color, f);
      }
    }
    
    // SetActive is called only when the tint switches between white and non-white, not every
    // frame.
    if (isTinting && targetColor == Color.white) {
      multiplierSprite.gameObject.SetActive(false);
      isTinting = false;
    }
    else if (!isTinting && targetColor != Color.white) {
      multiplierSprite.gameObject.SetActive(true);
      isTinting = true;
    }
    
    if (isTinting)
      multiplierSprite.color = targetColor;
  }
}
