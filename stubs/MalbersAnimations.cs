// Stand-in for the MalbersAnimations horse library: the horse's material and mesh switchers and
// the rider's start-mounted flag.
using UnityEngine;

namespace MalbersAnimations.Utilities
{
    /// <summary>
    /// One material list per part of the horse (skin, saddle, mane, armour).
    /// </summary>
    public class MaterialChanger : MonoBehaviour
    {
        public MaterialItem[] materialList;
    }

    [System.Serializable]
    public class MaterialItem
    {
        public string[] materials;
        public int current;

        public void ChangeMaterial(int index) => current = index;

        /// <summary>
        /// Steps forward or back, wrapping at either end.
        /// </summary>
        public void ChangeMaterial(bool next) => current = (current + (next ? 1 : materials.Length - 1)) % materials.Length;
    }

    /// <summary>
    /// Sets of mesh options, of which one at a time is shown.
    /// </summary>
    public class ActiveMeshes : MonoBehaviour
    {
        public MeshSet[] ToggleMeshes;
    }

    [System.Serializable]
    public class MeshSet
    {
        /// <summary>
        /// The options; a null one is no mesh.
        /// </summary>
        public GameObject[] meshes;

        public void ToggleMesh(int index)
        {
            for (int i = 0; i < meshes.Length; i++)
                if (meshes[i] != null) meshes[i].SetActive(i == index);
        }
    }
}

namespace MalbersAnimations.HAP
{
    public class Rider3rdPerson : MonoBehaviour
    {
        public bool StartMounted;
    }
}

namespace MalbersAnimations.Scriptables
{
    /// <summary>
    /// Nothing of this namespace is used; a type makes the namespace exist for the shop's import.
    /// </summary>
    internal static class Namespace { }
}
