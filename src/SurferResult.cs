/*
 * Holds one surfer's id, name, score and time in seconds.
 */
using UnityEngine;

public class SurferResult  {

	public string name;
	public int score;
	public int numSeconds;
	public SurferID id;
}
