/*
 * Rebuilds the suggestion list whenever the game manager passes names. Old entries are destroyed,
 * one prefab entry is spawned per name and linked back to the manager, and both the scroll content
 * and the visible panel are resized.
 */
using System.Collections.Generic;
using UnityEngine;

public class SuggestionS : MonoBehaviour
{
    public SGamemanager gamemanager;

    public GameObject myPrefab;

    public GameObject myparent;
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void setSuggestions(List<string> names)
    {
        deleteallItems();
        // The content height is 75 units per name, so 10 names give 750.
        myparent.GetComponent<RectTransform>().sizeDelta = new Vector2(myparent.GetComponent<RectTransform>().sizeDelta.x, 75 * names.Count);

        foreach (string name in names)
        {
            createListItem(name);
        }

        // The visible panel stops growing at four rows, so 10 names still give 300 units.
        float listsize = Mathf.Min(names.Count, 4);

        RectTransform t = transform.GetComponent<RectTransform>();
        t.sizeDelta = new Vector2(t.sizeDelta.x, 75f * listsize);
    }

    void deleteallItems()
    {
        foreach (Transform child in myparent.transform)
        {
            Destroy(child.gameObject);
        }
    }
    

    void createListItem(string name)
    {
        GameObject newObject = Instantiate(myPrefab, myparent.transform);
        newObject.transform.GetComponent<NameSugPrefS>().createMe(name, gamemanager);
    }
}
