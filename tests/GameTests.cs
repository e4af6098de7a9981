/*
 * Runs the game through Program.Scene against either the full countries.csv or a single hand-made
 * row, and checks the clues, the suggestion list, tab completion, the right and wrong marks and
 * their timing, a new round, the info bar and quitting. Each test builds a fresh scene, which
 * resets the shared engine, and steps one zero-second frame so every Start has run. A key press
 * lasts one frame, and Mark reports the feedback sprite's name, or null while the mark is hidden.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static, so these run one at a time, in this one class.
public class GameTests
{
    const string Name = "St. Kitts-Nevis (UK), Isle";
    const string Row = "id,name,capital,currency,currency_symbol,region,subregion,phone_code,timezones,emojiU\r\n"
        + "1,\"" + Name + "\",Basseterre,XCD,$,Americas,,1-869 1-870,UTC\\u00b100,U+1F1F0 U+1F1F3";
    static readonly string Db = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "countries.csv"));

    static (SGamemanager g, SuggestionS s, SInfoPref i) Play(string csv)
    {
        var scene = Program.Scene(csv);
        Engine.Frame(0);
        return scene;
    }

    static void Key(KeyCode key) { Engine.Press(key); Engine.Frame(0); }

    static string[] Items(SuggestionS s) => s.myparent.transform.Cast<Transform>().Select(t => t.GetComponent<NameSugPrefS>().text.text).ToArray();

    static string Mark(SGamemanager g) => g.feedbackImg.activeSelf ? g.feedbackImg.GetComponent<Image>().sprite.name : null;

    [Fact]
    public void StartShowsTheCluesOfOneRow()
    {
        var g = Play(Db).g;
        string cap = g.capitalText.text, row = Db.Split("\r\n").Single(l => l.Contains($",{cap},"));
        // Currency reads like "$ (XCD)": the split gives the symbol, then the code, which is
        // matched in the row's column order of code followed by symbol.
        var cur = g.currencyText.text.TrimEnd(')').Split(" (");
        // Only the length is compared, because the name is shown masked.
        Assert.Equal(row[(row.IndexOf(',') + 1)..row.IndexOf($",{cap},")].Trim('"').Length, g.nameText.text.Length);
        Assert.Contains($",{cur[1]},{cur[0]},", row);
        Assert.Contains($",{g.regionText.text},{g.phonecodeText.text}", row);
        Assert.Contains(g.timezoneText.text, row);
        Assert.Contains(g.flagImage.sprite.name.Replace("-", " U+"), row);
    }

    [Fact]
    public void TypingListsMatchingNames()
    {
        var (g, s, _) = Play(Db);
        g.input.text = "g";
        // The expected heights come to 75 per item: five rows give 375 for the content, while the
        // list itself stays at 300, four rows' worth.
        Assert.Equal(new[] { "Germany", "Greece", "Guatemala", "Gabon", "Guinea-Bissau" }, Items(s));
        Assert.Equal(375, s.myparent.GetComponent<RectTransform>().sizeDelta.y);
        Assert.Equal(300, s.GetComponent<RectTransform>().sizeDelta.y);
    }

    [Fact]
    public void TabCompletesToTheFirstMatch()
    {
        var g = Play(Db).g;
        g.input.text = "gu";
        Key(KeyCode.Tab);
        Assert.Equal("Guatemala", g.input.text);
    }

    [Fact]
    public void EnterMarksTheGuessAndHidesTheMark()
    {
        var g = Play(Row).g;
        g.input.text = "x";
        Key(KeyCode.Return);
        Assert.Equal("cross", Mark(g));
        // The mark is still shown 0.7 seconds after the guess and is gone by 0.8.
        Engine.Frame(0.7f);
        Assert.Equal("cross", Mark(g));
        Engine.Frame(0.1f);
        Assert.Null(Mark(g));
        g.input.text = "";
        Key(KeyCode.Return);
        Assert.Equal("cross", Mark(g));
        // Case is ignored, and with a single row the next round picks the same country, so its
        // name is no longer shown in full.
        g.input.text = Name.ToUpper();
        Key(KeyCode.Return);
        Assert.Equal("checkmark", Mark(g));
        Assert.Equal(Name, g.nameText.text);
        Engine.Frame(0.75f);
        Assert.Null(Mark(g));
        Assert.NotEqual(Name, g.nameText.text);
    }

    [Fact]
    public void ClickingASuggestionSubmitsIt()
    {
        var (g, s, _) = Play(Row);
        s.myparent.transform.Cast<Transform>().Single().GetComponent<NameSugPrefS>().submitName();
        Assert.Equal("checkmark", Mark(g));
    }

    [Fact]
    public void NextStartsANewRoundWithAClearedField()
    {
        var (g, s, _) = Play(Db);
        g.input.text = "ja";
        g.newChallenge();
        Assert.Equal("", g.input.text);
        Assert.Equal(10, Items(s).Length);
    }

    [Fact]
    public void InfoButtonTogglesTheBar()
    {
        var i = Play(Db).i;
        Assert.False(i.bar.activeSelf);
        i.toggleBar();
        Assert.True(i.bar.activeSelf);
        i.toggleBar();
        Assert.False(i.bar.activeSelf);
    }

    [Fact]
    public void QuitEndsTheLoop()
    {
        Play(Db).g.Quit();
        Assert.False(Engine.Running);
    }

    [Fact]
    public void CluesFollowTheDatabaseRules()
    {
        var (g, s, _) = Play(Row);
        Assert.Equal(Name, Items(s).Single());
        // Letters and the comma become underscores, while the dot, dash, parentheses and spaces
        // stay; only the first phone code and the leading UTC of the timezone appear.
        Assert.Equal("__. _____-_____ (__)_ ____", g.nameText.text);
        Assert.Equal("Basseterre", g.capitalText.text);
        Assert.Equal("Americas", g.regionText.text);
        Assert.Equal("1-869", g.phonecodeText.text);
        Assert.Equal("UTC", g.timezoneText.text);
    }
}
