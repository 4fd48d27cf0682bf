/*
 * On Start, activates the level given by the saved "CurrentLevel" value, which is 1-based and
 * defaults to 1, then places the camera and cart for it.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public GameObject[] levels;
    public float[] levelTimers;

    public bool setPrefs;
    
    public int argu;
    public int tutorial;

    public Transform camera;
    public Transform[] startPoint;
    public Transform cart;
    public MalbersAnimations.HAP.Rider3rdPerson rider;

    public void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        if(MusicManger.ins != null)
        {
            MusicManger.ins.Music();
        }
        argu = PlayerPrefs.GetInt("CurrentLevel", 1);
        // Converts the value to a 0-based index: "CurrentLevel" 3 selects levels[2],
        // levelTimers[2] and startPoint[2], so each array needs an entry at that index.
        argu--;
        levels[argu].SetActive(true);
        Popwindows.instance.myTimer = levelTimers[argu];

        if (argu > 0)
        {
            // Every level after the first starts with the rider already mounted.
            rider.StartMounted = true;
        }

        camera.position = levels[argu].transform.position;

        if (startPoint[argu]!=null)
        {
            cart.position = startPoint[argu].position;
            cart.rotation = startPoint[argu].rotation;
        }
    }
}
