/*
 * Applies the saved part ids to the horse when it starts, through MaterialChanger slots whose
 * order matches the Mesh enum.
 */
using UnityEngine;

public class HorseCustomization : MonoBehaviour
{
    enum Mesh
    {
        Skin,
		Saddle,
		Mane,
		Armor
	}

	public bool testingValues;
	[SerializeField, Range(0, 3)] int skinColor;
	[SerializeField, Range(0, 2)] int saddleColor;
	[SerializeField, Range(0, 3)] int maneColor;
	[SerializeField, Range(0, 3)] int armorColor;

	// Start is called before the first frame update
	void Start()
    {
		{
			GetComponent<MalbersAnimations.Utilities.MaterialChanger>().materialList[(int)Mesh.Skin].ChangeMaterial(GlobalValue.SkinId);
			GetComponent<MalbersAnimations.Utilities.MaterialChanger>().materialList[(int)Mesh.Saddle].ChangeMaterial(GlobalValue.SaddleId);
			GetComponent<MalbersAnimations.Utilities.MaterialChanger>().materialList[(int)Mesh.Mane].ChangeMaterial(GlobalValue.ManeId);
			
			// Armor id 0 means no armor, so the armor toggle is left as it is. Any other id sets
			// mesh toggle 2 to option 0 and uses material id minus one, so armor id 2 selects
			// armor material 1. This is the same offset the shop uses.
			if(GlobalValue.ArmorId > 0)
			{
				GetComponent<MalbersAnimations.Utilities.ActiveMeshes>().ToggleMeshes[2].ToggleMesh(0);				
				GetComponent<MalbersAnimations.Utilities.MaterialChanger>().materialList[(int)Mesh.Armor].ChangeMaterial(GlobalValue.ArmorId-1);
			}
		}
	}
}
