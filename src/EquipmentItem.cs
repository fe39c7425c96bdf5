using UnityEngine;

/// <summary>
/// Set up by EquipmentController at Start; equipIndex is the position in its type's list.
/// </summary>
public class EquipmentItem : MonoBehaviour {

    public EquipmentType equipType;
    public int equipIndex;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
