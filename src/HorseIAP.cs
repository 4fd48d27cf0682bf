/*
 * ScriptableObject asset that lists the skins, saddles, manes and armors for sale by name and
 * price. InAppPurchase uses each name as a PlayerPrefs ownership key and treats index 0 as the
 * free default.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Horse_IAP", menuName = "IAP/Horse", order = 2)]
public class HorseIAP : ScriptableObject
{
	[System.Serializable]
	public class InAppItem
	{
		public string name;
		public int price;
	}

	[Separator("-- Skins --")]
	public InAppItem[] skins = new InAppItem[1];			//Custom Skin
	[Separator("-- Saddles --")]
	public InAppItem[] saddles = new InAppItem[1];			//Custom Saddle
	[Separator("-- Manes --")]
	public InAppItem[] manes = new InAppItem[1];			//Custom Mane
	[Separator("-- Armors --")]
	public InAppItem[] armors = new InAppItem[1];           //Custom Armor
}
