/*
 * Shows or hides a bar; the flag defaults to false, so the bar starts hidden and each toggle flips
 * it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SInfoPref : MonoBehaviour
{
    public GameObject bar;
    bool isBarActive;
    void Start()
    {
        bar.SetActive(isBarActive);
    }

    void Update()
    {
        
    }
    public void toggleBar() {
        isBarActive = !isBarActive;
        bar.SetActive(isBarActive);
    }
}
