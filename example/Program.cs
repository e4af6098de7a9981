// The host's part of the game, in place of the Unity scene and player: builds the scene's objects,
// wired as the scripts expect, runs frames and takes the player's keys and clicks from the console.
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Each component gets its own new GameObject, and because AddComponent registers
    /// MonoBehaviours with Engine, everything made here takes part in the frames.
    /// </summary>
    static T Make<T>() where T : Component, new() => new GameObject().AddComponent<T>();

    public static (SGamemanager game, SuggestionS list, SInfoPref info) Scene(string database)
    {
        // Reset must come first: it clears the engine's lists, so only the behaviours created
        // below get Start and Update, and a second call starts from a clean scene.
        Engine.Reset();
        var game = Make<SGamemanager>();
        game.database = new TextAsset { text = database };
        game.nameText = Make<TMP_Text>();
        game.capitalText = Make<TMP_Text>();
        game.currencyText = Make<TMP_Text>();
        game.regionText = Make<TMP_Text>();
        game.phonecodeText = Make<TMP_Text>();
        game.timezoneText = Make<TMP_Text>();
        game.flagImage = Make<Image>();
        game.input = Make<TMP_InputField>();
        game.guessingInput = game.input.gameObject;
        game.feedbackImg = Make<Image>().gameObject;
        game.checkmark = new Sprite { name = "checkmark" };
        game.cross = new Sprite { name = "cross" };
        var list = game.suggestions = Make<SuggestionS>();
        list.gamemanager = game;
        list.myparent = new GameObject();
        // The suggestion prefab carries its TMP_Text on the same object, so when Instantiate
        // copies it, the copy's text field is remapped to the copy's own TMP_Text.
        var item = Make<NameSugPrefS>();
        item.text = item.gameObject.AddComponent<TMP_Text>();
        list.myPrefab = item.gameObject;
        var info = Make<SInfoPref>();
        info.bar = new GameObject();
        return (game, list, info);
    }

    /// <summary>
    /// The console lists only the first four suggestion rows, and :N indexes into these same rows.
    /// </summary>
    static NameSugPrefS[] Shown(SuggestionS list) => list.myparent.transform.Cast<Transform>().Take(4).Select(t => t.GetComponent<NameSugPrefS>()).ToArray();

    static string Screen(SGamemanager g, SuggestionS list, SInfoPref info)
    {
        var items = Shown(list).Select((item, i) => $" :{i + 1} {item.myname}");
        return $"{g.nameText.text} | capital {g.capitalText.text} | currency {g.currencyText.text} | region {g.regionText.text}"
            + $" | phone {g.phonecodeText.text} | {g.timezoneText.text} | flag {g.flagImage.sprite?.name}\n"
            + $"guess: {g.input.text} |{string.Concat(items)}"
            + (g.feedbackImg.activeSelf ? $" | {g.feedbackImg.GetComponent<Image>().sprite.name}" : "")
            + (info.bar.activeSelf ? " | [info bar]" : "");
    }

    public static void Main()
    {
        var (game, list, info) = Scene(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "countries.csv")));
        Console.WriteLine("Type a guess; empty line: Enter; :tab complete; :N pick suggestion N; :next; :info; :quit");
        // A zero-second frame runs first, so every behaviour's Start has set the clues before the
        // screen is printed.
        Engine.Frame(0);
        string shown = Screen(game, list, info);
        Console.WriteLine(shown);
        while (Engine.Running)
        {
            string line = Console.ReadLine();
            // ReadLine gives null at the end of input, which quits just as :quit does.
            if (line == null || line == ":quit") game.Quit();
            else if (line == "") Engine.Press(KeyCode.Return);
            else if (line == ":tab") Engine.Press(KeyCode.Tab);
            else if (line == ":next") game.newChallenge();
            else if (line == ":info") info.toggleBar();
            else if (line[0] != ':') game.input.text = line;
            else if (int.TryParse(line[1..], out int n)) Shown(list).ElementAtOrDefault(n - 1)?.submitName();
            // Two frames follow each command: a zero-second one that is always printed, then a
            // 0.75-second one that lets due Invoke calls fire and is printed only if the screen
            // changed; wait then reaches 1.5 and the loop stops.
            for (float wait = 0; Engine.Running && wait <= 0.75f; wait += 0.75f)
            {
                Engine.Frame(wait);
                string now = Screen(game, list, info);
                if (wait == 0 || now != shown) Console.WriteLine(now);
                shown = now;
            }
        }
    }
}
