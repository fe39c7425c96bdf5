/*
 * Shows a 0..1 sun value as a frame of a sprite animation's default clip. A coroutine moves the
 * shown frame one step toward the target every 0.4 seconds, so jumps in the value play out
 * gradually.
 */
using UnityEngine;
using System.Collections;

public class SunMeter : MonoBehaviour {

  private int targetFrame;
  private int frame;
  /// <summary>
  /// One WaitForSeconds is cached and yielded on every loop instead of allocating a new one each
  /// step.
  /// </summary>
  private WaitForSeconds sunUpdateWait = new WaitForSeconds(0.4f);

  public tk2dSpriteAnimator sunAnim;
  
  public float SunValue
  {
    set 
    {
      // goes from 0..1
      targetFrame = Mathf.FloorToInt(sunAnim.DefaultClip.frames.Length * value);
      targetFrame = Mathf.Min(targetFrame, sunAnim.DefaultClip.frames.Length - 1);
    }
  }
  
  void Start() {
    StartCoroutine(UpdateSunMeter());
  }
  
  IEnumerator UpdateSunMeter() {
    while (true)
    {
      if (frame < targetFrame)
        frame++;
      else if (frame > targetFrame) {
        frame--;
      }
      
      sunAnim.SetFrame(frame);
      
      yield return sunUpdateWait;
    }
  }
  
  void Update() {
  }
}
