/*
 * Numbers each equipment item within its category at startup and subscribes to its clickable
 * child. A click writes that item's index as the equipped choice for its category in the shared
 * GameModel, then asks every listed PlayerAnimChanger to refresh. The index written to the model
 * is the position set in Start, so the order of each list field decides which index each item
 * stands for.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentController : MonoBehaviour 
{
    public List<EquipmentItem> hatItems;
    public List<EquipmentItem> boardItems;
    public List<EquipmentItem> weaponItems;
    public List<EquipmentItem> trickItems;

    public List<PlayerAnimChanger> playerAnimChangers;

	// Use this for initialization
	void Start()
    {
        PopulateItems( hatItems, EquipmentType.Hat );
        PopulateItems( boardItems, EquipmentType.Board );
        PopulateItems( weaponItems, EquipmentType.Weapon );
        PopulateItems( trickItems, EquipmentType.Trick );
	}

    /// <summary>
    /// Indices restart at zero for each list, so a hat and a board can both be index 0; the stored
    /// category keeps them apart. If an item has no tk2dUIItem child, GetComponentInChildren
    /// returns null and the subscription throws.
    /// </summary>
    private void PopulateItems( List<EquipmentItem> items, EquipmentType equipType )
    {
        int currentIndex = 0;
        foreach( var item in items )
        {
            item.equipType = equipType;
            item.equipIndex = currentIndex++;

            tk2dUIItem clickItem = item.GetComponentInChildren<tk2dUIItem>();
            clickItem.OnClickUIItem += this.OnClickEquipment;
        }
    }

    public void OnClickEquipment( tk2dUIItem uiItem )
    {
        // The EquipmentItem sits on the clicked tk2dUIItem's object or on a parent of it.
        EquipmentItem equipment = uiItem.GetComponentInParent<EquipmentItem>();
        
        GameModel model = GameModel.GetInstance();

        // An equipType other than these four writes nothing to the model, but the changers are
        // still refreshed below.
        if( equipment.equipType == EquipmentType.Board )
            model.equippedBoard.Set( equipment.equipIndex );
        else if( equipment.equipType == EquipmentType.Hat )
            model.equippedHat.Set( equipment.equipIndex );
        else if( equipment.equipType == EquipmentType.Weapon )
            model.equippedWeapon.Set( equipment.equipIndex );
        else if( equipment.equipType == EquipmentType.Trick )
            model.equippedTrick.Set( equipment.equipIndex );

        // Called only after the model write, so the changers are refreshed once the new selection
        // is stored.
        UpdateEquipment();
    }

    private void UpdateEquipment()
    {
        foreach( var changer in playerAnimChangers )
        {
            changer.UpdateEquipment();
        }
    }
}
