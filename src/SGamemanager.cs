/*
 * Runs a quiz from a CSV text asset: the player has to name the place a data row describes. Start
 * parses the CSV into a map from header to column, then picks a random row and fills the masked
 * name, capital, currency, region, phone code, UTC offset and flag from that row. Each input edit
 * rebuilds the suggestion list, Tab autocompletes, and Return or a clicked suggestion submits a
 * guess. A correct guess reveals the name and starts the next challenge 0.75 seconds later, the
 * same time the feedback icon stays visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SGamemanager : MonoBehaviour
{
    public TextAsset database;
    public TMP_Text nameText;
    public TMP_Text capitalText;
    public TMP_Text currencyText;
    public TMP_Text regionText;
    public TMP_Text phonecodeText;
    public TMP_Text timezoneText;

    [SerializeField] 
    public Image flagImage;

    
    public TMP_InputField input;
    /// <summary>
    /// Maps each CSV header to the values found at that field position, in row order.
    /// </summary>
    private IDictionary<string, string[]> data = new Dictionary<string, string[]>();
    private int currentindex;
    private int revealedLetters;

    public SuggestionS suggestions;

    
    // Start is called before the first frame update
    void Start()
    {
        input.onValueChanged.AddListener((string m)=>{inputChange();});

        hideFeedback();
        // Rows are split on CRLF only, and the first row supplies the column headers.
        string[] lines = database.text.Split("\r\n");
        string[] headers = lines[0].Split(",");
        List<List<string>> ldata = new List<List<string>>();
        List<string> lkeys = new List<string>();
        foreach (string header in headers)
        {
            ldata.Add(new List<string>());
            lkeys.Add(header);
        }

        for (int i = 1; i < lines.Length; i++)
        {
            string[] elements = lines[i].Split(",");
            List<string> correctedElements = new List<string>();
            string cacheElement = "";
            bool isQuotValue = false;
            foreach (string e in elements)
            {

                // Commas inside quoted fields break them into pieces, which are rejoined here: the
                // row 1,"A, B",x splits into 1, "A, " B" and x, and the middle two become A, B
                // with the quotes stripped.
                if (e != "" && e[0] == '"') isQuotValue = true;
                if (isQuotValue)
                {
                    cacheElement += (cacheElement == "" ? "" : ",") + e;
                    if (e[e.Length - 1] == '"') {
                        isQuotValue = false;
                        correctedElements.Add(cacheElement.Replace("\"",""));
                        cacheElement = "";
                    }
                }
                else correctedElements.Add(e);
            }
            for (int e = 0; e < correctedElements.Count; e++)
            {
                ldata[e].Add(correctedElements[e]);
            }
        }

        for (int i = 0; i < lkeys.Count; i++)
        {
            data.Add(lkeys[i], ldata[i].ToArray());
        }
        newChallenge();
        selectInput();
    }

    
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab)) {
            // Tab replaces the input with the first name in file order that starts with the typed
            // text, ignoring case and outer spaces.
            List<string> suggestions = new List<string>(data["name"]).FindAll((option)=>{return option.ToLower().Trim().StartsWith(input.text.ToLower().Trim());});
            if (suggestions.Count > 0) input.text = suggestions[0];
        }

        if (Input.GetKeyDown(KeyCode.Return)) {
            submitGuess();
        }
    }

    public void newChallenge()
    {
        // The length of the id column serves as the row count for the random pick.
        currentindex = (int) Random.Range(0f, data["id"].Length);
        input.text = "";
        Debug.Log(data["name"][currentindex]);

        revealedLetters = 0;

        allClues();
        inputChange();
        selectInput();
    }

    void allClues()
    {
        revealNameLetter();

        capitalText.text = data["capital"][currentindex];
        
        currencyText.text = data["currency_symbol"][currentindex] + " (" + data["currency"][currentindex] + ")";
        
        // Subregion is shown first, and region is used only when subregion is empty.
        if (data["subregion"][currentindex] == "") regionText.text = data["region"][currentindex];
        else regionText.text = data["subregion"][currentindex];
        
        // Only the first space-separated token of the phone code is shown.
        phonecodeText.text = data["phone_code"][currentindex].Split(" ")[0];

        // Keeps six characters after the first UTC in the timezone text, so a field containing
        // UTC+05:30 shows UTC+05:30.
        timezoneText.text = "UTC" + data["timezones"][currentindex].Split("UTC")[1].Substring(0, 6);
        if (timezoneText.text == "UTC\\u00b1") timezoneText.text = "UTC";

        string[] hexcode = data["emojiU"][currentindex].Split(" ");
        // Drops two leading characters from the first two space-separated codes and joins them
        // with a hyphen, so xxAB xxCD loads openemoji/AB-CD from Resources.
        string spritename = hexcode[0].Substring(2) + "-" + hexcode[1].Substring(2);
        flagImage.sprite = Resources.Load<Sprite>("openemoji/"+spritename);
    }

    public void pickSuggestion(string s) {
        input.text = s;
        submitGuess();
    }

    public void submitGuess()
    {
        if (input.text.ToLower().Trim() == data["name"][currentindex].ToLower().Trim())
        {
            feedbackImg.GetComponent<Image>().sprite = checkmark;
            Debug.Log("Richtig");
            solve();
        }
        else
        {
            feedbackImg.GetComponent<Image>().sprite = cross;
            Debug.Log("falsch");
        }

        feedbackImg.SetActive(true);
        Invoke("hideFeedback", 0.75f);
        selectInput();
    }

    void hideFeedback()
    {
        feedbackImg.SetActive(false);
    }

    void solve()
    {
        nameText.text = data["name"][currentindex];
        // Uses the same delay as the feedback icon, so the revealed name stays visible until the
        // next challenge.
        Invoke("newChallenge", 0.75f);
    }

    public void inputChange() 
    {
        // Unlike Tab, only the typed text is trimmed here, and an empty input lists every name.
        List<string> suggestions = new List<string>(data["name"]).FindAll((option)=>{return option.ToLower().StartsWith(input.text.ToLower().Trim());});
        this.suggestions.setSuggestions(suggestions);
        input.Select();
        StartCoroutine(MoveTextEnd_NextFrame());
    }

    void revealNameLetter()
    {
        nameText.text = "";
        // Shows the first revealedLetters characters and masks the rest with underscores, keeping
        // spaces, hyphens, dots and parentheses, so Peru with one letter revealed gives P___.
        for (int i = 0; i < revealedLetters && i < data["name"][currentindex].Length; i++)
        {
            nameText.text += data["name"][currentindex][i];
        }

        for (int i = revealedLetters; i < data["name"][currentindex].Length; i++)
        {
            if (data["name"][currentindex][i] == ' ') nameText.text += " ";
            else if (data["name"][currentindex][i] == '-') nameText.text += "-";
            else if (data["name"][currentindex][i] == '.') nameText.text += ".";
            else if (data["name"][currentindex][i] == '(') nameText.text += "(";
            else if (data["name"][currentindex][i] == ')') nameText.text += ")";
            else nameText.text += "_";
        }
        // allClues calls this when each challenge starts, with the counter at 0, so the name
        // appears fully masked and the counter becomes 1.
        revealedLetters++;

        // Once the counter passes the name length, every letter has been shown, so the round
        // counts as solved.
        if (revealedLetters > data["name"][currentindex].Length) solve();
        selectInput();
    }

    void selectInput()
    {
        input.Select();
        moveInputup();
        StartCoroutine(MoveTextEnd_NextFrame());
    }

    public void Quit()
    {
        Application.Quit();
    }

    void moveInputup() 
    {
        // Pins the input's world y position at 60 and keeps x and z.
        int offset = 60;
        guessingInput.transform.position = new Vector3(guessingInput.transform.position.x, offset, guessingInput.transform.position.z);
    }

    private static int GetKeyboardHeight(bool includeInput)
    {
        return 0;
    }

    private IEnumerator MoveTextEnd_NextFrame()
    {
        // Waits one frame before moving the caret to the end of the text, so the move comes after
        // the selection made this frame.
        yield return 0;
        input.MoveTextEnd(false);
    }

    public GameObject guessingInput;
    public GameObject NextButton;
    public GameObject feedbackImg;
    public Sprite checkmark;
    public Sprite cross;
}
