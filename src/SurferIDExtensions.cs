/*
 * Maps SurferID values to display strings. GetSurferName returns an empty string and
 * GetFaceSpriteName returns null for any id they don't list, so callers must handle these two
 * fallbacks separately.
 */
using UnityEngine;

public static class SurferIDExtensions  {
  
  public static string GetSurferName(this SurferID sid) {
    if (sid == SurferID.Axle)    return "Axle";
    if (sid == SurferID.Biff)    return "Biff";
    if (sid == SurferID.Sergio)  return "Sergio";
    if (sid == SurferID.Slater)  return "Slater";
    if (sid == SurferID.SurfAce) return "Surf Ace";
    if (sid == SurferID.You)     return "You";
    if (sid == SurferID.SharkMan)     return "Shark Man";
    
    return string.Empty;
  }
  
  //make sure these match the sprite names
  public static string GetFaceSpriteName(this SurferID sid) {
    if (sid == SurferID.Axle)    return "AxleFace";
    if (sid == SurferID.Biff)    return "BiffFace";
    if (sid == SurferID.Sergio)  return "SergioFace";
    if (sid == SurferID.Slater)  return "SlaterFace";
    if (sid == SurferID.SurfAce) return "SurfAceFace";

		return null;
  }
}
