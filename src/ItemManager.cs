using UnityEngine;
using _enum;

namespace _enum
{
	public enum E_ITEM_TYPE
	{
		vip,
	}
}

/// <summary>
/// Items the player has bought, saved in PlayerPrefs under the item's name. Nothing here grants one.
/// </summary>
public class ItemManager : InstanceComponent<ItemManager>
{
	public bool IsItem ( E_ITEM_TYPE type )
	{
		return PlayerPrefs.GetInt(type.ToString()) > 0;
	}
}
