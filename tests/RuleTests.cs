/*
 * Drives the game through the GameTest helpers to pin down its rules. Restart starts a session
 * from a round layout and saved key/value pairs, Host taps, touches and waits, and Sees matches
 * the text dump of the screen. Each fact plays a short scenario and checks the board, counters,
 * panels and saved values it leaves.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on, related cases together.
public class RuleTests : GameTest
{
    [Fact]
    public void PoolKeepsLiveNodesFirstAndTakesBackOnlyCreatedOnes()
    {
        // The text pool is checked next to the circle pool because its count follows the circles
        // on every create, destroy and clear below.
        Pool pool = ShapeManager.Instance.shapeCirclePool, labels = ShapeManager.Instance.shapeTextPool;
        Node[] n = { pool.Create(), pool.Create(), pool.Create(), pool.Create() };
        Assert.Equal(new[] { 0, 1, 2, 3 }, n.Select(x => x.index));
        Assert.Equal((4, 4), (pool.Count(), labels.Count()));
        // Destroying index 1 of 4 moves the last live node, n[3], into slot 1 and parks n[1] at
        // index 3, so live nodes stay packed in the front slots.
        n[1].Destroy();
        Assert.Equal((3, 3), (pool.Count(), labels.Count()));
        Assert.Same(n[3], pool.Element(1));
        // With no argument, Element returns the last live node, here n[2] at index 2.
        Assert.Same(n[2], pool.Element());
        Assert.Equal((1, 3), (n[3].index, n[1].index));
        Assert.False(n[1].gameObject.activeSelf);
        // A second Destroy, forced or not, on a node that is already dead leaves both counts at 3.
        n[1].Destroy();
        n[1].Destroy(true);
        Assert.Equal((3, 3), (pool.Count(), labels.Count()));
        // Create reuses the parked node rather than growing the list, which stays at 4.
        Assert.Same(n[1], pool.Create());
        Assert.Equal(4, pool.GetElements().Count);
        pool.Clear();
        Assert.Equal((0, 0), (pool.Count(), labels.Count()));
        Assert.All(n, x => Assert.False(x.states.create || x.gameObject.activeSelf));
        // After Clear, Create hands back the node in slot 0.
        Assert.Same(pool.Element(0), pool.Create());
        Assert.Equal((1, 4), (pool.Count(), pool.GetElements().Count));
    }

    [Fact]
    public void ATurnEndsOnlyWhenTheLastBallHasLeft()
    {
        Restart([.. Round(3, "circle -250 0 3"), .. Guarded]);
        Play(0.2f);
        Shoot();
        Node first = BallManager.Instance.ballsPool.Element(0);
        Assert.True(Until(() => !first.states.create));
        // The circle sits at x 360 - 250 = 110, and the shot does not finish the turn while a ball
        // is still out.
        Sees("board: circle 3 at (110, 640)\n", "balls: 2 at");
        Host.Touch(360, 900);
        Sees("!aim line");
        Assert.True(NextTurn());
        // The next turn moves the circle down from 640 to 802 and adds a new row at y 306.
        Sees(@"~board: circle 3 at \(110, 802\), \w+ \d at \(\d+, 306\)", "balls: 1 at (360, 1146), count \"x3\"");
        Restart([.. Round(1, "bonusball 0 -200 1"), .. Guarded]);
        Play(0.2f);
        Shoot();
        first = BallManager.Instance.ballsPool.Element(0);
        Assert.True(Until(() => !first.states.create));
        Sees("board: empty", "balls: 1 at");
        Assert.True(NextTurn());
        // The bonus ball raises the count to x2 even though the board was otherwise empty.
        Sees(@"~board: \w+ \d at \(\d+, 306\)", "balls: 1 at (360, 1146), count \"x2\"");
    }

    [Fact]
    public void PinballPocketsPayTheirRewardsAndTicketsNeverGoBelowZero()
    {
        Restart(("pinball_save_key", 4));
        Host.Tap("StartUI.OnLuckBtnClick");
        Host.Wait(0.5f);
        // Expected running totals per shot. Diamonds go 100, 120, 160, 160, 160, tickets go 3, 2,
        // 1, 1, 0, and no tip shows when nothing was won.
        foreach (var (x, diamonds, tickets, tip) in new[] { (0, 100, 3, "100"), (20, 120, 2, "20"), (30, 160, 1, "40"), (40, 160, 1, null), (10, 160, 0, null) })
        {
            Shoot(x);
            Host.Wait(0.2f);
            // The shot is over once the ball is back at the launcher or no balls are left.
            Assert.True(Until(() => Screen.Contains("balls: 1 at (360, 1146)") || Screen.Contains("balls: 0\n")));
            Sees($"diamonds {diamonds},", $"pinball tickets {tickets}", tip == null ? "!tip:" : $"tip: \"Get {tip} diamonds!\"");
            Host.Tap("UIManager.HideTipUI");
        }
        Sees("balls: 0\n", "PinBallUI.OnFreeBtnClick");
        // The saved ticket count ends at 0, not negative.
        Assert.Equal(0, PlayerPrefs.GetInt("pinball_save_key", -1));
    }

    [Fact]
    public void ARoundResumesWithItsShapesScoreBallsAndCountersUntilItEnds()
    {
        Restart([.. Round(1, "circle 0 250 2", "bonusball 0 -200 1", "circle -250 0 4", "coin 250 100 3"), .. Guarded]);
        Play(0.2f);
        Host.Tap("GameUI.OnVideoAddBallBtnClick");
        Host.Tap("UIManager.HideTipUI");
        Shoot();
        Assert.True(NextTurn());
        // The extra ball from the video makes the count x3, and the button is gone for the rest of
        // the round.
        string before = Sees("count \"x3\"", "!GameUI.OnVideoAddBallBtnClick", "score 2,");
        Restart();
        Play(0.2f);
        string after = Sees("count \"x3\"", "!GameUI.OnVideoAddBallBtnClick", "score 2,");
        // Shapes and their hit points must survive the restart.
        Assert.Equal(Board(before), Board(after));
        PlayUntilOver();
        Host.Tap("ReliveUI.OnNothanksBtnClick");
        Host.Tap("OverUI.OnMainMenuBtnClick");
        Restart();
        Play();
        // A finished round does not resume, so the next game starts fresh with its opening rows.
        Sees("score 0,", "count \"x1\"", "GameUI.OnVideoAddBallBtnClick", Rows("630|468|6[1-5]\\d"));
    }

    /// <summary>
    /// Keeps only the board line and drops each coin's y coordinate, so "coin 3 at (610, 410)"
    /// becomes "coin 3 at (610)".
    /// </summary>
    static string Board(string screen) => System.Text.RegularExpressions.Regex.Replace(screen.Split("\nboard:")[1].Split('\n')[0], @"(coin \d at \(\d+), \d+", "$1");

    [Fact]
    public void StartingBallsCost500To4000UpToFiveAndTooFewDiamondsBuyNothing()
    {
        Restart(("diamond_save_key", 400));
        Host.Tap("StartUI.OnShopBtnClick");
        Host.Tap("NewShopUI.OnBuyInitBallBtnClick");
        // With 400 diamonds, the 500 price buys nothing and costs nothing.
        Sees("tip: \"Not enough diamonds\"", "diamonds 400,", "starting balls 1", "NeedDiamondLabel \"500\"");
        Restart(("diamond_save_key", 7600));
        Host.Tap("StartUI.OnShopBtnClick");
        // Prices double each time. 500 + 1000 + 2000 + 4000 = 7500, leaving 100 of the 7600.
        foreach (int price in new[] { 500, 1000, 2000, 4000 })
        {
            int had = Diamonds;
            Sees($"NeedDiamondLabel \"{price}\"");
            Assert.True(Host.Tap("NewShopUI.OnBuyInitBallBtnClick"));
            Assert.Equal(had - price, Diamonds);
        }
        Sees("starting balls 5", "diamonds 100,", "!NeedDiamondLabel", "!NewShopUI.OnBuyInitBallBtnClick");
        // At five starting balls the buy button is gone and tapping it fails.
        Assert.False(Host.Tap("NewShopUI.OnBuyInitBallBtnClick"));
        Restart();
        Sees("starting balls 5", "diamonds 100,");
        Play();
        Sees("count \"x5\"");
    }

    [Fact]
    public void ReviveGoesVideoThenDiamondsThenTheResult()
    {
        Restart([.. Guarded, ("diamond_save_key", 150)]);
        Play();
        PlayUntilOver();
        // The first game over offers only the video revive.
        Sees("panels: ReliveUI\n", "ReliveUI.OnReliveByAdsBtnClick", "!ReliveUI.OnReliveByDiamondBtnClick");
        Host.Tap("ReliveUI.OnReliveByAdsBtnClick");
        Host.Wait(1);
        Sees("state PLAYING", "panels: GameUI\n", Rows("306"));
        PlayUntilOver();
        int had = Diamonds;
        // The second game over offers only the diamond revive.
        Sees("panels: ReliveUI\n", "ReliveUI.OnReliveByDiamondBtnClick", "!ReliveUI.OnReliveByAdsBtnClick");
        Host.Tap("ReliveUI.OnReliveByDiamondBtnClick");
        Host.Wait(1);
        // The diamond revive costs 100, so 150 leaves 50.
        Sees("state PLAYING", "panels: GameUI\n", Rows("306"), $"diamonds {had - 100},");
        PlayUntilOver();
        // The third game over skips revives and shows the result.
        Sees("state OVER", "panels: OverUI\n");
        Host.Tap("OverUI.OnRePlayBtnclick");
        Host.Wait(1);
        PlayUntilOver();
        Host.Tap("ReliveUI.OnReliveByAdsBtnClick");
        Host.Wait(1);
        // A replay offers the video revive again, and the diamonds stay at 50.
        Assert.True(Diamonds < 100);
        PlayUntilOver();
        Sees("state OVER", "panels: OverUI\n");
    }

    [Fact]
    public void DailyTasksFollowSpendingBoostsAndTheBestRoundAndStartAgainOnANewDay()
    {
        Restart([.. Round(1, "circle 200 300 1", "circle -250 220 2"), .. Guarded, ("game_data_save_key", "3,8,2,3,4,0,60,2,1,1,0"), ("diamond_save_key", 60)]);
        Play(0.1f);
        Host.Tap("GameUI.OnBombBtnClick");
        Host.Wait(0.5f);
        Shoot();
        Host.Tap("GameUI.OnSpeedUpBtnClick");
        Assert.True(Until(() => State == Game_State.GAME_ST_OVER));
        Host.Tap("ReliveUI.OnNothanksBtnClick");
        Sees("ScoreLabel \"61\"", "red dot on TaskBtn");
        Host.Tap("OverUI.OnDailyBtnClick");
        // The bomb and the speed-up each complete a task, and the round's 61 points count toward
        // the score task.
        Sees("daily:103 \"Spend 100 diamonds\" 55/100 +20 doing", "daily:104 \"Use speed up once\" 1/1 +10 complete",
            "daily:105 \"Use a bomb once\" 1/1 +10 complete", "daily:106 \"Score 100 points in one game\" 61/100 +20 doing");
        Restart([.. Round(1, "circle 0 380 1"), ("game_data_save_key", "3,8,2,3,4,0,50,2,1,1,0")]);
        Sees("panels: StartUI\n");
        Play(0.5f);
        Host.Tap("ReliveUI.OnNothanksBtnClick");
        Host.Tap("OverUI.OnDailyBtnClick");
        // A lower-scoring later round leaves the best-round progress at 61.
        Sees("daily:106 \"Score 100 points in one game\" 61/100 +20 doing");
        Assert.True(Host.Tap("daily:104"));
        // A reward is claimed once, and a second tap fails.
        Assert.False(Host.Tap("daily:104"));
        Sees("daily:104 \"Use speed up once\" 1/1 +10 rewarded", "diamonds 15,");
        Restart();
        Host.Tap("StartUI.OnDailyBtnClick");
        Assert.False(Host.Tap("daily:104"));
        // The claimed state and the diamonds persist across a restart.
        Sees("daily:104 \"Use speed up once\" 1/1 +10 rewarded", "diamonds 15,");
        string[] saved = PlayerPrefs.GetString("daily_task_save_key").Split(';', 2);
        // The first field of the saved daily state is moved back 86400 seconds, one day, so the
        // tasks count as stale.
        Restart(("daily_task_save_key", long.Parse(saved[0]) - 86400 + ";" + saved[1]));
        // On a new day, progress resets to zero and the daily panel opens at start, while claimed
        // diamonds are kept.
        Sees("panels: StartUI, DailyTaskUI\n", "daily:104 \"Use speed up once\" 0/1 +10 doing", "daily:106 \"Score 100 points in one game\" 0/100 +20 doing",
            "diamonds 15,");
        Host.Tap("DailyTaskUI.OnCloseBtnClick");
        Host.Wait(0.5f);
        Sees("panels: StartUI\n");
        Restart();
        // Once closed, the daily panel does not reopen on a later start that same day.
        Sees("panels: StartUI\n");
    }
}
