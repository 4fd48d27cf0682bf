/*
 * Waits one second, then loads "City" when the saved "Mode" is 0 or missing, and "OffRoad"
 * otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    int mode;
    // Start is called before the first frame update
    void Start()
    {
        mode = PlayerPrefs.GetInt("Mode" , 0);
        StartCoroutine(wait());
    }

    IEnumerator wait()
    {
        // This wait uses scaled time, so it depends on Time.timeScale being above zero.
        yield return new WaitForSeconds(1f);
        if(mode ==0)
        {
            SceneManager.LoadScene("City");
        }
        else
        {
            SceneManager.LoadScene("OffRoad");
        }
    }
}
