/*
 * Steps through tutorial tips in order. Start shows the first tip's item and UI element. Next
 * hides a tip after half a second and shows the following one, or calls
 * Popwindows.instance.TutorialOff after the final tip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public static Tutorial instance;
    public Tips[] guide = new Tips[2];
    int counter = 0;

    [System.Serializable]
    public class Tips
    {
        public GameObject item;
        public GameObject UI_Element;
        /// <summary>
        /// Lets each tip act once: after it has been cleared, another Next or Last for the same
        /// index does nothing.
        /// </summary>
        public bool clear = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        instance = this;

        guide[counter].item.SetActive(true);
        guide[counter].UI_Element.SetActive(true);
    }

    public void Next(int index)
    {
        print("Next");
        StartCoroutine(waitForDisable(0.5f, index, false));
    }

    IEnumerator waitForDisable(float time, int index, bool last)
    {
        yield return new WaitForSeconds(time);

        if (guide[index].clear)
        {
            guide[index].clear = false;
            guide[index].item.SetActive(false);
        
            if (last) yield break;
            else
            {
                if (index+1 < guide.Length)
                {
                    guide[index + 1].item.SetActive(true);
                    guide[index + 1].UI_Element.SetActive(true);
                }
                else
                {
                    Popwindows.instance.TutorialOff();
                }
            }
        }
    }

    public void Last(int index)
    {
        // Turns the tutorial off at once and hides the tip's item a second later, without showing
        // another tip.
        StartCoroutine(waitForDisable(1f, index, true));
        Popwindows.instance.TutorialOff();
    }
}
