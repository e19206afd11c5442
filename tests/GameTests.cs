/*
 * Checks GameManager through what a player sees: each test drives a new scene with simulated
 * clicks and engine time, then asserts on texts, active objects, animator bools, the wheel's angle
 * and Debug log lines. xUnit creates a GameTests per test, so the field below rebuilds the scene
 * and resets the static level and engine lists every time.
 */
using UnityEngine;
using Xunit;

// The wheel's centre is at pixel (400, 300), 60 pixels a unit; the girl is 3 units above it.
public class GameTests
{
    readonly GameManager gm = Scene.Build();

    float Wheel => gm.wheel.transform.localRotation.eulerAngles.z;

    static bool Printed(string text) => Debug.printed.Exists(line => line.Contains(text));

    static void Throw(float x, float y)
    {
        Scene.Click(x, y);
        Engine.Run(1);
    }

    void Load(int level)
    {
        LevelCountHolder.level = level;
        gm.LoadLevel();
    }

    [Fact]
    public void ALevelStartsWithItsSettings()
    {
        Assert.True(gm.stopper12.activeSelf && !gm.stopper9.activeSelf && gm.shorts.activeSelf);
        Assert.Equal("x10", gm.knifeAmounText.text);
        Assert.Equal(0, gm.wheelSpeed);
        Load(9);
        Assert.True(gm.stopper9.activeSelf && !gm.stopper12.activeSelf && !gm.shorts.activeSelf);
        Assert.Equal(800, gm.wheelSpeed);
        Throw(400, 480);
        Assert.Equal("YOU LOSE", gm.winText.text);
    }

    [Fact]
    public void TheWheelTurnsUntilStopped()
    {
        Load(3);
        Engine.Run(1);
        // Precision 1 compares values rounded to one decimal, so one second at level 3 must turn
        // the wheel 50.0 degrees.
        Assert.Equal(50, Wheel, 1);
        gm.OnNextLevel();
        Engine.Frame(0.02f);
        Assert.Equal(0, Wheel);
    }

    [Fact]
    public void AClickOnTheTargetThrowsAKnife()
    {
        // Pixel (700, 300) is 5 units right of centre, outside every ring, so no knife is thrown.
        Scene.Click(700, 300);
        Assert.Equal("x10", gm.knifeAmounText.text);
        Scene.Click(400, 300);
        Assert.True(gm.knifeAmounText.text == "x9" && gm.faceScary.activeSelf && Printed("sound: trow"));
        gm.OnPause();
        Scene.Click(400, 300);
        Assert.Equal("x9", gm.knifeAmounText.text);
    }

    [Fact]
    public void APauseFreezesTheWheelAndTheKnifeInFlight()
    {
        Load(3);
        Scene.Click(400, 300);
        gm.OnPause();
        var angle = Wheel;
        Engine.Run(2);
        Assert.True(Wheel == angle && gm.scoreText.text == "0");
        gm.OnReturn();
        Engine.Run(1);
        Assert.True(Wheel != angle && gm.scoreText.text == "500");
    }

    [Fact]
    public void RestartReloadsTheLevel()
    {
        Throw(400, 480);
        gm.OnRestart();
        Engine.Frame(0.02f);
        Assert.True(gm.knifeAmounText.text == "x10" && gm.knifeAndBloodHolder.transform.childCount == 0);
    }

    [Fact]
    public void MenuLoadsTheMenuScene()
    {
        gm.OnMenu();
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void EachRingScoresItsPoints()
    {
        var score = "";
        // These pixels lie 0, 0.75, 1.25 and 1.75 units from centre, whose innermost enclosing
        // rings are aim1 to aim4 in turn; the running score implies 500, 300, 200 and 100 points.
        foreach (var x in new[] { 400, 445, 475, 505 })
        {
            Throw(x, 300);
            score += gm.scoreText.text + " ";
        }
        Assert.Equal("500 800 1000 1100 ", score);
    }

    [Fact]
    public void AHitOnTheGirlCostsALifeAndLeavesBlood()
    {
        Throw(400, 480);
        Assert.True(gm.healthBar.fillAmount == 0.8f && gm.faceSad.activeSelf && Printed("sound: body"));
        // The blood is the holder's second child, 3 units above the wheel's centre like the girl.
        var blood = gm.knifeAndBloodHolder.transform.GetChild(1);
        Assert.Equal("bloodFontain(Clone)", blood.gameObject.name);
        Assert.Equal(3, blood.localPosition.y, 3);
    }

    [Fact]
    public void LosingTheLastLifeLosesTheScore()
    {
        Throw(400, 300);
        // Five girl hits step through healthFillAmount from 1 down to 0, and the 500 from the
        // bullseye is then lost.
        for (int i = 0; i < 5; i++) Throw(400, 480);
        Assert.True(gm.winText.text == "YOU LOSE" && gm.scoreText.text == "0");
    }

    [Fact]
    public void TenKnivesThrownWin()
    {
        // Each click runs a single frame, then one second passes; ten bullseyes at 500 give 5000,
        // shown with a leading space.
        for (int i = 0; i < 10; i++) Scene.Click(400, 300);
        Engine.Run(1);
        Assert.True(gm.winText.text == "YOU WIN" && gm.finalScoreCount.text == " 5000");
    }

    [Fact]
    public void NextLevelPlaysTheStripteaseThenLoadsTheNextLevel()
    {
        gm.OnNextLevel();
        Assert.True(Printed("sound: crowd") && gm.headdress.GetComponent<Animator>().GetBool("Streptise"));
        Engine.Run(2);
        Assert.False(gm.endPanel.activeSelf);
        Engine.Run(1);
        Assert.True(gm.endPanel.activeSelf && gm.menuButton.gameObject.activeSelf && Printed("interstitial shown"));
        gm.OnNextLevel();
        // The second call, made with the end panel showing, moves to level 2; at level 10, two
        // calls leave the level at 10.
        Assert.True(LevelCountHolder.level == 2 && !gm.headdress.activeSelf);
        Load(10);
        gm.OnNextLevel();
        gm.OnNextLevel();
        Assert.Equal(10, LevelCountHolder.level);
    }

    [Fact]
    public void AFaceGoesBackToCoolAfterTwoSeconds()
    {
        Throw(400, 300);
        Assert.True(gm.faceHappy.activeSelf);
        Engine.Run(2);
        Assert.True(gm.faceCool.activeSelf);
    }

    [Fact]
    public void AnInterstitialShowsOnlyWhenOneLoaded()
    {
        gm.OnPause();
        Assert.True(Printed("interstitial shown"));
        // The pause above re-requested with the old id, so the restart still shows an ad. Only its
        // own re-request uses the empty id and fails, leaving nothing for the last pause.
        AdsManager.Instance.interstitialId = "";
        Debug.printed.Clear();
        gm.OnRestart();
        Assert.True(Printed("interstitial shown") && Printed("failed to load: no ad unit id"));
        Debug.printed.Clear();
        gm.OnPause();
        Assert.False(Printed("interstitial shown"));
    }
}
