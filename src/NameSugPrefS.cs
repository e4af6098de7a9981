/*
 * A clickable suggestion entry that shows one name and, when submitted, hands that name to the
 * game manager as a guess.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class NameSugPrefS : MonoBehaviour
{
    public SGamemanager gamemanager;

    public string myname;

    public TMP_Text text;
    void Start()
    {
        
    }

    void Update()
    {

    }
    public void createMe(string n, SGamemanager gm)
    {
        myname = n;
        this.gamemanager = gm;
        this.text.text = n;
    }


    public void submitName()
    {
        Debug.Log("Picked " + myname);
        // pickSuggestion fills the input and scores the guess at once.
        gamemanager.pickSuggestion(myname);
    }
}
