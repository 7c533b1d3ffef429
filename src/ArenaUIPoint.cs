/*
 * Shows one milestone marker in the arena progress bar: an image that can blink, stay lit or stay
 * hidden, plus a star image. ArenaUIPointCtrl flips isFlicker and calls FlickerStart and
 * CompletDisplay to show which milestone is the current target.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ArenaUIPoint : MonoBehaviour {
    public Image pointImg;
    public Image starImg;
    public bool isFlicker;
    // Use this for initialization
    void OnEnable()
    {
        // The list includes this object's own Image, so it is skipped; if several child Images
        // exist, the last one found wins.
        Image[] images = transform.GetComponentsInChildren<Image>();
        Image myImg = this.transform.GetComponent<Image>();
        for (int i = 0; i < images.Length; i++)
        {
            if (images[i] != myImg)
            {
                pointImg = images[i];
            }
        }
        starImg.enabled = false;
        CompletDisplay(false);
    }

    public void FlickerStart () {
        // The guard keeps a second blink coroutine from starting while one is running.
        if (!isFlicker)
        {
            isFlicker = true;
            StartCoroutine(FlickerOn());
        }
        
    }

    /// <summary>
    /// Exits once isFlicker is cleared; the check comes right after the image is turned back on, so
    /// it leaves pointImg visible.
    /// </summary>
    IEnumerator FlickerOn() {
        while (isFlicker)
        {
            pointImg.enabled = false;
            yield return new WaitForSeconds(0.3f);
            pointImg.enabled = true;
            yield return new WaitForSeconds(0.3f);
        }
    }

    public void CompletDisplay(bool _complet) {
        if (_complet)
        {
            pointImg.enabled = true;
        }
        else
        {
            pointImg.enabled = false;
        }
    }
}
