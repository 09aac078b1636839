using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static UnityEngine.KeyCode;

// the engine's state is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // an order's digits: 0 down, 1 right, 2 up, 3 left; the on-screen buttons are S, D, W, A
    static readonly KeyCode[] Arrows = { DownArrow, RightArrow, UpArrow, LeftArrow };
    static readonly KeyCode[] Buttons = { S, D, W, A };
    static readonly string[] Foods = { "Patty", "Lettuce", "Cheese", "Tomato" };
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Deleting the file first means every test begins with no saved high score. Redirecting
        // Console before Load catches every line the scene writes from then on.
        PlayerPrefs.DeleteAll();
        Console.SetOut(output);
        Program.Load();
    }

    string Log => output.ToString();

    /// <summary>
    /// Gives the digits of the newest order line in the log, and throws if no order has been
    /// written yet.
    /// </summary>
    string Order => Regex.Matches(Log, "系统给出的数字：(\\d+)").Last().Groups[1].Value;

    // the lines written by what runs: keys pressed in the first frame, then frames for some seconds
    string Play(float seconds, params KeyCode[] keys)
    {
        // Play(1) runs one frame with the keys at 0.02 s, then more frames while the running total
        // stays under a second: about fifty frames in all. Play(0) runs the keyed frame alone.
        // Only the lines written after the mark are returned.
        var mark = Log.Length;
        Engine.Frame(0.02f, keys);
        for (var time = 0.02f; time < seconds; time += 0.02f)
        {
            Engine.Frame(0.02f);
        }
        return Log.Substring(mark);
    }

    /// <summary>
    /// Each key gets its own 0.02 s frame, so a later key sees what the earlier one changed.
    /// </summary>
    string Press(params KeyCode[] keys) => string.Concat(keys.Select(key => Play(0, key)));

    /// <summary>
    /// Digit d picks keys[d], followed by the serve key; with Arrows, the order 301 becomes Left,
    /// Down, Right and then Space.
    /// </summary>
    string Serve(KeyCode[] keys, KeyCode space) => Press(Order.Select(digit => keys[digit - '0']).Append(space).ToArray());

    /// <summary>
    /// 4.1 s covers the countdown of 3, 2, 1 and Start that the first test lists.
    /// </summary>
    void StartGame() => Play(4.1f, Space);

    [Fact]
    public void SpaceStartsTheCountdownThenTheTimerRunsWithAnOrder()
    {
        var countdown = Play(4.1f, Space).Split('\n').Where(line => line.StartsWith("TimeDown") || line.StartsWith("Sound"));
        Assert.Equal(new[] { "TimeDown_GameStart hidden", "TimeDown_3 shown", "Sound: selectcharacter", "TimeDown_3 hidden", "TimeDown_2 shown",
            "Sound: selectcharacter", "TimeDown_2 hidden", "TimeDown_1 shown", "Sound: selectcharacter", "TimeDown_1 hidden", "TimeDown_Start shown",
            "Sound: aradburger_start", "TimeDown_Start hidden" }, countdown);
        // Slider writes a whole number only when it changes, so 58 appears once the timer falls
        // below 59.
        Assert.Contains("time: 58", Play(1));
        // The top bun sits one point above the last layer, so an order of three puts it at y =
        // 1.50.
        Assert.Contains($"TopBun(Clone) at (-3.00, {Order.Length * 0.5:0.00}", Log);
    }

    [Fact]
    public void StartButtonStartsTheGameAndNothingElseDoesBefore()
    {
        Play(0);
        // Before the start button, neither the arrows nor the on-screen buttons may write
        // anything.
        Assert.Equal("", Press(DownArrow, RightArrow, UpArrow, LeftArrow, W, S, A, D, E));
        var countdown = Play(1, Return);
        Assert.Contains("TimeDown_GameStart hidden\nButtom_StartGame hidden\nTimeDown_3 shown\nSound: selectcharacter", countdown);
    }

    [Fact]
    public void OrderDrawsItsLayersAndTheTopBunAtThePointsReplacingTheLast()
    {
        Play(0);
        var previousLength = Order.Length;
        var lengths = new HashSet<int>();
        for (var i = 0; i < 40; i++)
        {
            var mark = Log.Length;
            // Called directly 40 times. Each call must destroy the previous order's layers plus
            // its top bun, and the lengths seen must be exactly 3, 4 and 5, so the bound 6 is
            // never reached.
            var order = OrderManager.Instance.def_getOrder(3, 6);
            var lines = Log.Substring(mark);
            Assert.Equal(previousLength + 1, Regex.Matches(lines, "destroyed").Count);
            Assert.Equal(order.Select((digit, point) => $"{Foods[digit - '0']}(Clone) at (-3.00, {point * 0.5:0.00}, 0.00)")
                .Append($"TopBun(Clone) at (-3.00, {order.Length * 0.5:0.00}, 0.00)"), Regex.Matches(lines, ".*at \\(.*").Select(m => m.Value));
            previousLength = order.Length;
            lengths.Add(previousLength);
        }
        Assert.Equal(new[] { 3, 4, 5 }, lengths.Order());
    }

    [Fact]
    public void ArrowsPlaceTheLayersAndAWrongOneFailsTheRound()
    {
        StartGame();
        var order = Order;
        string[] sounds = { "wash_click", "adv_reed_cut" };
        for (var point = 0; point < 2; point++)
        {
            // The first layer plays one sound and the second another; they are placed at x = 3 on
            // y 0 and then 0.5.
            Assert.Matches($"Sound: {sounds[point]}\n{Foods[order[point] - '0']}\\(Clone\\) at \\(3.00, {point * 0.5:0.00}", Press(Arrows[order[point] - '0']));
        }
        // Adding 1 modulo 4 always names an arrow other than the one the order wants.
        var wrong = Press(Arrows[(order[2] - '0' + 1) % 4]);
        Assert.Contains("Wrong shown\nSound: tobey_sketch_popup", wrong);
        var reset = Play(1.05f);
        Assert.Contains("Wrong hidden", reset);
        // After the failure, the two placed layers, the order's layers and its top bun are all
        // destroyed.
        Assert.Equal(2 + order.Length + 1, Regex.Matches(reset, "destroyed").Count);
        Assert.Contains("系统给出的数字：", reset);

        // Even a fully right order fails once one layer too many is placed.
        Assert.Contains("Wrong shown", Press(Order.Select(digit => Arrows[digit - '0']).Append(DownArrow).ToArray()));
    }

    [Fact]
    public void SpaceServesTheWholeOrderAndFailsAnUnfinishedOne()
    {
        StartGame();
        var served = Serve(Arrows, Space) + Play(0.1f);
        // The first serve alone must bring the score to 800.
        Assert.Contains("挑战成功\nSuseces shown\nSound: tutorial_point\ntextNowJiFen: 800\n", served);
        Assert.Contains("JiFen_2 sprite: digit_8", served);
        Assert.Contains("Num_0 sprite: digit_1", served);

        Play(1.05f);
        Assert.Contains("挑战失败\nWrong shown", Press(Arrows[Order[0] - '0'], Space));
    }

    [Fact]
    public void OnScreenButtonsDoWhatTheKeysDo()
    {
        StartGame();
        // E stands for the on-screen serve button, and every layer plus the top bun lands at x =
        // 3.
        var served = Serve(Buttons, E);
        Assert.Equal(Order.Length + 1, Regex.Matches(served, "\\(Clone\\) at \\(3.00").Count);
        Assert.Contains("挑战成功\nSuseces shown\nSound: tutorial_point\ntextNowJiFen: 800", served);
        Play(1.05f);
        Assert.Contains("挑战失败\nWrong shown", Press(Buttons[(Order[0] - '0' + 1) % 4]));
    }

    [Fact]
    public void SuccessesFillTheComboBarThenTheFeverServesBySpaceAlone()
    {
        StartGame();
        // Eleven serves with a 1.05 s pause each. Serve n (counting from 0) must write
        // combol_jindu: n, and the first serve writes no bar line.
        for (var served = 0; served < 11; served++)
        {
            var lines = Serve(Arrows, Space) + Play(1.05f);
            Assert.Equal(served > 0, lines.Contains($"combol_jindu: {served}"));
        }
        Assert.Contains("JieDuan sprite: stage_combol\ncombol_allright_jindu shown\ncombol_allright_button shown\ncombol_allright_bg shown", Log);
        Assert.InRange(Order.Length, 4, 6);

        // During the fever, Space alone places each layer of the order, and one more Space serves
        // it.
        var layers = Press(Enumerable.Repeat(Space, Order.Length).ToArray());
        Assert.Equal(Order.Length, Regex.Matches(layers, "\\(Clone\\) at \\(3.00").Count);
        Assert.Contains("Suseces shown\nSound: tutorial_point\ntextNowJiFen: 9701", Press(Space));
        Assert.Contains("系统给出的数字：", Play(0.55f));

        // Twelve more seconds end the fever: its bar, button and background hide, and the combo
        // bar is back at 0.
        var end = Play(12);
        Assert.Contains("combol_allright_jindu hidden\ncombol_allright_button hidden\ncombol_allright_bg hidden\ncombol_jindu: 0", end);
        Assert.Contains("JieDuan sprite: stage_2", end);
    }

    [Fact]
    public void TwoFeversMakeOrdersAsLongAsThePointsHoldAndNoLonger()
    {
        StartGame();
        // The eleventh serve (served == 10) starts the first fever, and the 13.1 s pause outlasts
        // it before the serves that lead to the second.
        for (var served = 0; served < 21; served++)
        {
            Serve(Arrows, Space);
            Play(served == 10 ? 13.1f : 1.05f);
        }
        // Eight points hold seven layers and the top bun, which sits at y = 7 * 0.5 = 3.5.
        Assert.Equal(7, Order.Length);
        Assert.Contains("TopBun(Clone) at (-3.00, 3.50", Log);
        Assert.Contains("TopBun(Clone) at (3.00, 3.50", Press(Enumerable.Repeat(Space, 8).ToArray()));
    }

    [Fact]
    public void HighScoreIsReadShownAndSavedWhenPassed()
    {
        // A saved 1000 is shown at the start. The first 800 stays below it and writes no line; the
        // second serve brings 1600, which is shown and saved.
        PlayerPrefs.SetInt("MaxJiFen", 1000);
        StartGame();
        Assert.Contains("textMaxJiFen: 1000", Log);
        Assert.DoesNotContain("textMaxJiFen", Serve(Arrows, Space) + Play(1.05f));
        Assert.Contains("textMaxJiFen: 1600", Serve(Arrows, Space));
        Assert.Equal(1600, PlayerPrefs.GetInt("MaxJiFen", 0));
    }

    [Fact]
    public void TimeOverShowsItsTipAndStopsTheKeys()
    {
        StartGame();
        // 60.1 s outlasts the sixty-second timer; after that, even a right layer and Space write
        // nothing.
        var end = Play(60.1f);
        Assert.Contains("time: 0\nTimeOverTip shown", end);
        Assert.Equal("", Press(Arrows[Order[0] - '0'], Space));
    }

    [Fact]
    public void RestartLoadsANewGameOnTheTitleKeepingTheHighScore()
    {
        StartGame();
        Serve(Arrows, Space);
        // R reloads the scene: the time is back at 60, the saved best of 800 is kept and the score
        // is 0. The arrows do nothing until Space starts the countdown again.
        var restart = Play(0.1f, R);
        Assert.Contains("time: 60\ntextMaxJiFen: 800\ntextNowJiFen: 0", restart);
        Assert.Equal("", Press(Arrows[Order[0] - '0']));
        Assert.Contains("TimeDown_GameStart hidden\nTimeDown_3 shown", Play(0.1f, Space));
    }

    [Fact]
    public void MAndNPauseAndResumeTheMusic()
    {
        Play(0);
        // Each key writes exactly one line, because Change writes only when the paused flag really
        // changes.
        Assert.Equal("Music paused\n", Press(M));
        Assert.Equal("Music resumed\n", Press(N));
    }

    [Fact]
    public void PlacedLayerAnimatesAfterFailtimeThenIdlesAfterAnimtime()
    {
        StartGame();
        // The checks fall at about 0.18, 0.28, 0.48 and 0.64 s after the press. isAnim must come
        // past the Failtime of 0.2 set in Program.Food, and isIdle past 0.2 plus the Animtime of
        // 0.3.
        Press(Arrows[Order[0] - '0']);
        Assert.DoesNotContain("isAnim", Play(0.15f));
        Assert.Contains("(Clone) isAnim = True", Play(0.1f));
        Assert.DoesNotContain("isIdle", Play(0.2f));
        Assert.Contains("(Clone) isIdle = True", Play(0.15f));
    }

    [Fact]
    public void DigitSpriteMissingFromNumberImagesLogsItsError()
    {
        // With digit_8 dropped from numberImages, the 800 score asks for a sprite that is not
        // there, and Debug.LogError writes the error with its Error: prefix.
        Program.wan.numberImages = Program.wan.numberImages.Where(sprite => sprite.name != "digit_8").ToArray();
        StartGame();
        Assert.Contains("Error: 找不到图像：digit_8", Serve(Arrows, Space) + Play(0.1f));
    }
}
