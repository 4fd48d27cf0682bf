/*
 * Static accessors over saved player state: TotalCoins reads and writes the "coins" fund through
 * SIS.DBManager, and the four horse part ids are kept in PlayerPrefs. InAppPurchase writes the ids
 * before leaving the shop, and HorseCustomization reads them in Start.
 */
using UnityEngine;

public class GlobalValue : MonoBehaviour
{
	public static string Coins = "coins";
	public static string Gems = "gems";
	static string SkinIndex = "HorseSkin";
	static string SaddleIndex = "HorseSaddle";
	static string ManeIndex = "HorseMane";
	static string ArmorIndex = "HorseArmor";

	public static int TotalCoins		//Cash Balance
	{
		get { return SIS.DBManager.GetFunds(Coins); }
		set { SIS.DBManager.SetFunds(Coins, value); }
	}
	public static int SkinId
	{
		// A key that was never saved reads as 0, which is the first, free item.
		get { return PlayerPrefs.GetInt(SkinIndex, 0); }
		set { PlayerPrefs.SetInt(SkinIndex, value); }
	}
	public static int SaddleId
	{
		get { return PlayerPrefs.GetInt(SaddleIndex, 0); }
		set { PlayerPrefs.SetInt(SaddleIndex, value); }
	}
	public static int ManeId
	{
		get { return PlayerPrefs.GetInt(ManeIndex, 0); }
		set { PlayerPrefs.SetInt(ManeIndex, value); }
	}
	public static int ArmorId
	{
		get { return PlayerPrefs.GetInt(ArmorIndex, 0); }
		set { PlayerPrefs.SetInt(ArmorIndex, value); }
	}
}
