/*
 * Marks a GameObject with a PatternObjectType value set in the inspector.
 */
using UnityEngine;


public class PatternObjectProxy : MonoBehaviour {
	
  public PatternObjectType type;
	
}
