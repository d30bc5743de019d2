/*
 * Each test below plays one job of the game from the player's side, using GameTest's helpers.
 * Restart writes saved preferences and boots again, Host taps named buttons or touches screen
 * points, and Host.Wait or Until advance frames. Sees then asserts on the text dump of the screen,
 * and Printed returns the log lines the program wrote, such as "[android] …" platform calls and
 * "[sound] …" plays, since the last call. Tests that need a clean log call Printed once first to
 * discard what boot wrote. The private helpers at the end fake idle time, time in the background
 * and completed purchases.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of shared/JOBS.md, through the scene as the example builds it and the player's taps and touches.
public class JobTests : GameTest
{
    [Fact]
    public void Job01_BootReadsTheSavedPreferencesAndTheDeviceLanguage()
    {
        // Each saved value is written as a string. The owned list is '#'-separated ball ids, and 1
        // for the sound, vibration and ad keys is expected to show as off, off and removed.
        Restart(("best_score_save_key", 37), ("diamond_save_key", 250), ("own_ball_save_key", "1001#1003#1005#"), ("used_ball_save_key", 1005),
            ("initballcounter_save_key", 3), ("sound_state_save_key", 1), ("vibrator_state_save_key", 1), ("ad_save_key", 1));
        // With sound off the start panel offers the "music off" button, which turns sound back on,
        // and with ads removed it offers no remove-ads button.
        Sees("panels: StartUI\n  StartUI: DiamondLabel \"250\"", "diamonds 250, score 0, best 37\nsound off, vibration off, ads removed, ball 1005, starting balls 3",
            "StartUI.OnMusicOffBtnClick", "!StartUI.OnRemoveAdsBtnClick");
        Assert.Equal("btn_play", UIManager.Instance.startUI.GetComponent<StartUI>().startBtn.GetComponent<Image>().sprite.name);
        Host.Tap("StartUI.OnShopBtnClick");
        // Owned 1001 and 1003 show as owned, the used 1005 as chosen, and the others are priced at
        // 200 diamonds.
        Sees("1001 owned, 1002 200 diamonds, 1003 owned, 1004 200 diamonds, 1005 chosen");
        // The language is read at boot, so the restart must happen inside; InLanguage also clears
        // the cached task table so it is built again with German texts.
        InLanguage("de_DE.UTF-8", () =>
        {
            Restart();
            Host.Tap("StartUI.OnDailyBtnClick");
            Sees("daily:101 \"1 Video ansehen\" 0/1 +10 doing");
        });
    }

    [Fact]
    public void Job02_PlayRaisesTheOpeningRowsAndTheBallWaitsWithItsCount()
    {
        Restart();
        // Discards the boot output so the banner check below sees only what Play printed.
        Printed();
        Play();
        // Rows requires every board shape to stand at screen height 630, 468 or 610–659; coins
        // bob, so their height is only bounded.
        Sees("panels: GameUI\n", Rows("630|468|6[1-5]\\d"), @"~coin \d at \(\d+, 6[1-5]\d\)",
            "balls: 1 at (360, 1146), count \"x1\"", "drag hint shown");
        Assert.Contains("[android] showBannerAd", Printed());
    }

    [Fact]
    public void Job03_TheAimFollowsTheFingerAndTheBallsLeaveOneAfterAnother()
    {
        Restart(("initballcounter_save_key", 3));
        Play();
        // A touch low on the screen, at y 1250, must not start aiming, while one at y 900 does.
        Host.Touch(360, 1250);
        Sees("!aim line");
        Host.Touch(360, 900);
        // From (360, 900), a finger at x 200 gives −20 degrees and one at x 520 gives +20,
        // symmetric about the middle.
        Host.Move(200, 700);
        Sees("aim line at -20 degrees");
        Host.Move(520, 700);
        Sees("aim line at 20 degrees");
        // Letting go below the start point fires nothing: all three balls stay and the aim line
        // disappears.
        Host.Release(520, 1200);
        Sees("balls: 1 at (360, 1146), count \"x3\"", "!aim line");
        Shoot(520, 700);
        Host.Wait(0.1f);
        // After 0.1 s one ball is up and to the right, with x 370–499 and y 1000–1099, while the
        // rest wait at the start with count x2. Each 0.45 s wait after that releases one more.
        Sees(@"~balls: 2 at \((3[7-9]\d|4\d\d), 10\d\d\) \(360, 1146\), count ""x2""");
        Host.Wait(0.45f);
        Sees("count \"x1\"");
        Host.Wait(0.45f);
        Sees("balls: 3 at");
    }

    [Fact]
    public void Job04_AHitLowersTheNumberScoresAndTheShapeBreaksAtZero()
    {
        // One ball against one circle of value 9 at world (0, 150). The circle is expected at
        // screen x 360 and y 7xx, and its break effect at (360, 790).
        Restart(Round(1, "circle 0 150 9"));
        Play(0.2f);
        Printed();
        Shoot();
        // Each hit adds one to the score and takes one from the circle, so score 1 means the
        // circle shows 8.
        Assert.True(Until(() => ScoreManager.Instance.Score == 1));
        Sees(@"~circle 8 at \(360, 7\d\d\)");
        Assert.Contains("[android] vibrator 0", Printed());
        Assert.True(Until(() => ScoreManager.Instance.Score == 5));
        // "Great!" is expected by the fifth hit and "Excellent!" only when the shape breaks.
        Sees("circle 4 at", "Great!", "!Excellent!");
        Assert.True(Until(() => ScoreManager.Instance.Score == 9));
        Sees("board: empty", "BestScoreLabel \"9\", ScoreLabel \"9\"", "effects: Effect101 at (360, 790)", "Excellent!");
        // The breaking hit is expected to play hitShape and vibrate with 1, where the ordinary
        // hits used vibrator 0.
        Assert.Contains("[sound] hitShape\n[android] vibrator 1", Printed());
    }

    [Fact]
    public void Job05_ACoinGivesADiamondAHitAndABonusBallAddsABall()
    {
        // The collection expression joins the round keys with Guarded, so no guard tip interrupts
        // the turn.
        Restart([.. Round(1, "coin 0 150 2", "bonusball 0 -200 1"), .. Guarded]);
        Play(0.2f);
        Shoot();
        // A coin of value 2 gives one diamond per hit and is gone after two.
        Assert.True(Until(() => Diamonds == 1));
        Sees("coin 1 at", "effects: DiamondAdd at");
        Assert.True(Until(() => Diamonds == 2));
        // The bonus ball must still be on the board, at screen y 400–499, before it is collected.
        Sees(@"~board: bonus ball at \(\d+, 4\d\d\)\n");
        Assert.True(Until(() => !Screen.Contains("bonus ball")));
        Sees("balls: 2 at");
        // The collected bonus ball is kept, so the next turn starts with count x2 and fires two
        // balls.
        Assert.True(NextTurn());
        Sees("count \"x2\"", "diamonds 2,");
        Shoot();
        Host.Wait(0.5f);
        Sees("balls: 2 at");
    }

    [Fact]
    public void Job06_TheLastBallOutBringsARowSavesAndGivesTheGuardDiamonds()
    {
        // Without Guarded the one-time guard tips are still due, so the end of this turn brings
        // the guard panel.
        Restart(Round(5, "circle -250 0 3"));
        Play(0.2f);
        Shoot();
        // While the last ball is still out, time is expected to run faster, at x1.05, with one
        // ball at x 360.
        Assert.True(Until(() => Time.timeScale > 1));
        Sees(@"~time x1.05, (.*\n)*balls: 1 at \(360, \d+\)\n");
        Assert.True(NextTurn());
        // After the turn time is back at x1.00 and the circle has moved to (110, 802). A new row
        // appears at y 306, the five balls return, and the guard tip arrives with 50 diamonds.
        Sees("time x1.00", @"~board: circle 3 at \(110, 802\).* at \(\d+, 306\)", "count \"x5\"", "panels: GameUI, GuardUI", "diamonds 50,");
        // The saved round's first field has gone from the 3 that Round wrote to 4, so the game
        // saved after the row came in.
        Assert.StartsWith("4,", PlayerPrefs.GetString("game_data_save_key"));
        // The bomb tip's button spends the 50 diamonds it gave.
        Host.Tap("GuardUI.OnbombBtnClick");
        Sees("!GuardUI", "diamonds 0,");
        Assert.True(NextTurn());
        Shoot();
        // The speed tip comes on the next turn with 5 diamonds and stops time until its button is
        // tapped, which spends them and sets time to x1.60.
        Assert.True(Until(() => UIManager.Instance.guardUI.activeSelf));
        Sees("diamonds 5,", "time x0.00");
        Host.Tap("GuardUI.OnSpeedBtnClick");
        Sees("diamonds 0,", "time x1.60");
        Assert.True(NextTurn());
        Shoot();
        Assert.True(NextTurn());
        // The third turn brings no tip, so each tip is given only once.
        Sees("!GuardUI", "diamonds 0,");
    }

    [Fact]
    public void Job07_AShapeAtTheLineEndsTheRoundWithTheReviveOfferThenTheResult()
    {
        // One ball cannot clear the value-3 circle at world y 100 before the rows move, so the
        // round ends.
        Restart([.. Round(1, "circle 0 100 3", "circle -250 250 1"), .. Guarded]);
        Play(0.2f);
        Shoot();
        // The short wait after GAME_ST_OVER lets the revive panel appear before the screen is
        // read.
        Assert.True(Until(() => State == Game_State.GAME_ST_OVER));
        Host.Wait(0.1f);
        Sees("panels: ReliveUI\n  ReliveUI: BestLabel \"BEST\", BestScoreLabel \"3\", ScoreLabel \"3\", NoThanksLabel \"NO THANKS\"",
            "taps: ReliveUI.OnReliveByAdsBtnClick, ReliveUI.OnNothanksBtnClick\n");
        // The best score is saved as soon as the round ends, before the revive offer is answered.
        Assert.Equal(3, PlayerPrefs.GetInt("best_score_save_key"));
        Host.Tap("ReliveUI.OnNothanksBtnClick");
        // Declining the revive opens the result panel with a medal text and the bronze medal for a
        // score of 3.
        Sees("panels: OverUI\n  OverUI: BestLabel \"BEST\", BestScoreLabel \"3\", ScoreLabel \"3\", MedalLabel \"Defeated 0.60% of gamers!\"",
            "medal medal_bronze");
        Host.Tap("OverUI.OnMusicOnBtnClick");
        Sees("sound off", "OverUI.OnMusicOffBtnClick");
        Host.Tap("OverUI.OnMainMenuBtnClick");
        // Going to the main menu resets the state to READY and clears the board.
        Sees("state READY", "panels: StartUI\n", "board: empty");
    }

    [Fact]
    public void Job08_PauseStopsTheBoardAndOffersContinueRestartAndMenu()
    {
        Restart(Guarded);
        Play();
        Shoot();
        Host.Wait(0.2f);
        Host.Tap("GameUI.OnPauseBtnClick");
        // While paused, time is x0.00, and a full second later the screen dump must be identical.
        string paused = Sees("panels: GameUI, PauseUI", "time x0.00");
        Host.Wait(1);
        Assert.Equal(paused, Screen);
        Host.Tap("PauseUI.OnContinueBtnClick");
        Host.Wait(0.1f);
        // After continuing, the balls line must differ from the paused one, so the balls moved
        // again.
        Assert.NotEqual(paused.Split("balls:")[1], Sees("panels: GameUI\n", "time x1.00").Split("balls:")[1]);
        Assert.True(NextTurn());
        Assert.NotEqual(0, ScoreManager.Instance.Score);
        Host.Tap("GameUI.OnPauseBtnClick");
        // Restart from the pause panel starts a new round with score 0, one ball and the drag
        // hint.
        Host.Tap("PauseUI.OnRestartBtnClick");
        Host.Wait(1);
        Sees("panels: GameUI\n", "score 0,", "count \"x1\"", "drag hint shown");
        Host.Tap("GameUI.OnPauseBtnClick");
        Host.Tap("PauseUI.OnMainMenuBtnClick");
        Sees("state READY", "panels: StartUI\n");
    }

    [Fact]
    public void Job09_SoundAndVibrationSwitchesAreKeptAndSilenceTheGame()
    {
        // This test starts from the constructor's boot, where sound and vibration are on; the
        // button names show the switch each tap offers next.
        Host.Tap("StartUI.OnMusicOnBtnClick");
        Sees("StartUI.OnMusicOffBtnClick", "sound off, vibration on");
        Play();
        Host.Tap("GameUI.OnPauseBtnClick");
        Host.Tap("PauseUI.OnVibratorOnBtnClick");
        Sees("PauseUI.OnMusicOffBtnClick", "PauseUI.OnVibratorOffBtnClick", "sound off, vibration off");
        // The switch states must survive the restart, which also loads a value-2 circle for the
        // silent check.
        Restart(Round(1, "circle 0 150 2"));
        Sees("sound off, vibration off");
        Printed();
        Play(0.2f);
        Shoot();
        Assert.True(Until(() => ScoreManager.Instance.Score == 2));
        string printed = Printed();
        Assert.DoesNotContain("[sound]", printed);
        Assert.DoesNotContain("vibrator", printed);
        Host.Tap("GameUI.OnPauseBtnClick");
        Host.Tap("PauseUI.OnMusicOffBtnClick");
        Host.Tap("PauseUI.OnVibratorOffBtnClick");
        // Turning sound back on before the vibration tap is what lets that tap's click sound
        // print.
        Assert.Contains("[sound] btnClick", Printed());
        // Restarting without keys keeps the file, so both switches must still read on.
        Restart();
        Sees("sound on, vibration on");
    }

    [Fact]
    public void Job10_AnUnfinishedRoundComesBackOnTheNextPlay()
    {
        Play();
        // Aiming slightly left at x 300 hits something, and the score pattern requires a non-zero
        // score label.
        Shoot(300);
        Assert.True(NextTurn());
        string before = Screen, score = Regex.Match(before, @", ScoreLabel ""[1-9]\d*""").Value;
        // The restart writes no keys, so the round must come back from what the game saved itself.
        Restart();
        Play();
        string after = Sees("panels: GameUI\n", score);
        // Line drops coin heights because coins bob between the two screen reads.
        Assert.Equal(Line(before, "board:"), Line(after, "board:"));
        Assert.Equal(Line(before, "balls:"), Line(after, "balls:"));
    }

    [Fact]
    public void Job11_TheShopSellsBallsForDiamondsAndSendsMoneyItemsToBilling()
    {
        Restart(("diamond_save_key", 300));
        Host.Tap("StartUI.OnShopBtnClick");
        Sees("panels: StartUI, ShopUI", "balls: 1101 $0.99, 1102 $1.99", "1001 chosen, 1002 200 diamonds");
        // Ball 1002 costs 200, taking 300 to 100, and becomes the chosen and used ball.
        Host.Tap("shop:1002");
        Sees("1001 owned, 1002 chosen", "diamonds 100,", "ball 1002");
        // Choosing an owned ball costs nothing.
        Host.Tap("shop:1001");
        Sees("1001 chosen, 1002 owned", "diamonds 100,");
        // Ball 1010 costs 500 and the balance is only 100, so a tip appears and nothing changes.
        Host.Tap("shop:1010");
        Sees("tip: \"Not enough diamonds\"", "1010 500 diamonds", "diamonds 100,");
        Host.Tap("UIManager.HideTipUI");
        Host.Tap("shop:1101");
        Sees("panels: StartUI, ShopUI, PayTipUI", "DesLabel \"Get an initial ball\\n\", PriceLabel \"$0.99\"");
        Host.Tap("PayTipUI.OnPayBtnClick");
        // The money ball goes through the pay panel to billing, and the panel stays until the
        // purchase completes.
        Bought("ball1101", "1101 $0.99", "panels: StartUI, ShopUI, PayTipUI");
        Sees("panels: StartUI, ShopUI\n", "balls: 1101 chosen");
        Host.Tap("pack:150");
        // The 150-diamond pack adds 150 to 100, giving 250, only once billing completes.
        Bought("diamonds150", "diamonds 100,");
        Sees("tip: \"Get 150 diamonds!\"", "diamonds 250,");
        Host.Tap("UIManager.HideTipUI");
        Host.Tap("NewShopUI.OnRemoveAdsBtnClick");
        // Removing ads also hides the shop's remove-ads button.
        Bought("removeads", "ads on");
        Sees("ads removed", "!NewShopUI.OnRemoveAdsBtnClick");
        Host.Tap("NewShopUI.OnBackBtnClick");
        Play();
        // The shop also opens over the game and over the pause panel, stacking on whatever panels
        // are shown.
        Host.Tap("GameUI.OnShopBtnClick");
        Sees("panels: GameUI, ShopUI");
        Host.Tap("NewShopUI.OnBackBtnClick");
        Host.Tap("GameUI.OnPauseBtnClick");
        Host.Tap("PauseUI.OnShopBtnClick");
        Sees("panels: GameUI, PauseUI, ShopUI");
    }

    [Fact]
    public void Job12_VideosRewardAndCountForTheDailyTasks()
    {
        Restart([.. Round(1, "circle 0 300 2", "circle -250 0 1"), .. Guarded]);
        Play(0.1f);
        // In this test every video is expected to be watched at once: the diamond video gives 40.
        Host.Tap("GameUI.OnVideoAddDiamondBtnClick");
        Sees("tip: \"Get 40 diamonds!\"", "diamonds 40,");
        Host.Tap("UIManager.HideTipUI");
        // The extra-ball video raises the count to x2 and removes its own button.
        Host.Tap("GameUI.OnVideoAddBallBtnClick");
        Sees("tip: \"Get an initial ball!\"", "count \"x2\"", "!GameUI.OnVideoAddBallBtnClick");
        Host.Tap("UIManager.HideTipUI");
        Host.Tap("GameUI.OnVideoClearBtnClick");
        Host.Wait(0.5f);
        // The clear video leaves only the circle at screen x 110 (world −250) and scores 1.
        Sees(@"~board: circle 1 at \(110, \d+\)\n", "score 1,");
        // Called directly, as the SDK would when no video is ready, to check the tip it shows.
        SDKManager.Instance.M2U_RewardNotReady();
        Sees("tip: \"No useful video\\nplease try again later\"");
        Host.Tap("UIManager.HideTipUI");
        Host.Tap("GameUI.OnPauseBtnClick");
        Host.Tap("PauseUI.OnMainMenuBtnClick");
        Host.Tap("StartUI.OnDailyBtnClick");
        // Three videos were watched, so both video tasks are complete and the daily button shows a
        // red dot.
        Sees("red dot on DailyBtn", "daily:101 \"Watch 1 video\" 1/1 +10 complete", "daily:102 \"Watch 3 videos\" 3/3 +30 complete");
    }

    [Fact]
    public void Job13_SpeedUpAndBombCostDiamonds()
    {
        // The board checks expect world (x, y) at screen (360 + x, 640 + y), so (−200, 100) shows
        // at (160, 740).
        Restart([.. Round(1, "circle -200 100 4", "circle 200 110 4", "circle 200 -150 2"), .. Guarded, ("diamond_save_key", 60)]);
        Play(0.1f);
        // The bomb costs 50 of the 60 diamonds and, by the checks that follow, breaks the two
        // value-4 circles one after another, 0.25 s and 0.45 s later, while the lower value-2
        // circle stays.
        Host.Tap("GameUI.OnBombBtnClick");
        Sees("diamonds 10,", "board: circle 4 at (160, 740), circle 4 at (560, 750), circle 2 at (560, 490)");
        Host.Wait(0.25f);
        Sees("score 1,", "!circle 4 at (160", "circle 4 at (560, 750)", "circle 2 at (560, 490)");
        Host.Wait(0.2f);
        Sees("score 2,", "!circle 4", "circle 2 at (560, 490)");
        Shoot();
        // Speed up costs 5 and sets time to x1.60; the 5 left then cannot pay for another bomb.
        Host.Tap("GameUI.OnSpeedUpBtnClick");
        Sees("time x1.60", "diamonds 5,");
        Assert.True(NextTurn());
        Host.Tap("GameUI.OnBombBtnClick");
        Sees("tip: \"Not enough diamonds\"", "diamonds 5,");
    }

    [Fact]
    public void Job14_LuckyPinballTurnsATicketIntoAPocketReward()
    {
        Host.Tap("StartUI.OnLuckBtnClick");
        Host.Wait(0.5f);
        // The pinball mode starts with one ticket and one ball. Its pocket x positions are printed
        // so the shot below can be checked against them.
        Sees("state PINBALL", "panels: PinBallUI\n", "balls: 1 at (360, 1146), count \"x1\"", "pinball tickets 1", "!PinBallUI.OnFreeBtnClick",
            "pockets at x px: POCKET_5 94, PINBALL_DIAMOND20 170, PINBALL_BONUS 246, PINBALL_DIAMOND100 322, PINBALL_DIAMOND40 398");
        // Letting go at x 0 aims hard left, and the shot is expected to end in the 100-diamond
        // pocket.
        Shoot(0);
        Assert.True(Until(() => Diamonds == 100));
        Sees("tip: \"Get 100 diamonds!\"", "pinball tickets 0");
        Host.Tap("UIManager.HideTipUI");
        Host.Wait(1);
        // With the ticket spent no ball remains, and the free-ticket button appears.
        Sees("balls: 0\n", "PinBallUI.OnFreeBtnClick");
        // The free button plays a reward video, and the ticket and ball come back.
        Host.Tap("PinBallUI.OnFreeBtnClick");
        Host.Wait(0.1f);
        Sees("balls: 1 at (360, 1146), count \"x1\"", "pinball tickets 1", "!PinBallUI.OnFreeBtnClick");
        Assert.Contains("[android] showAdReward ADDPINBALL: video watched", Printed());
        // Leaving pinball returns to the start panel with no ball.
        Host.Tap("PinBallUI.OnBackBtnClick");
        Sees("state READY", "panels: StartUI\n", "balls: 0\n");
    }

    [Fact]
    public void Job15_DailyTasksCountProgressAndAreClaimedOnce()
    {
        Host.Tap("StartUI.OnShopBtnClick");
        // Watching the shop's reward video is expected to give 40 diamonds and count for both
        // video tasks.
        Host.Tap("NewShopUI.OnWatchRewardBtnClick");
        Host.Wait(0.1f);
        Host.Tap("UIManager.HideTipUI");
        Host.Tap("NewShopUI.OnBackBtnClick");
        Host.Tap("StartUI.OnDailyBtnClick");
        // Only task 101 is complete, with 1 of 1; 102 counts 1 of 3, and the others have not
        // started.
        Sees("daily:101 \"Watch 1 video\" 1/1 +10 complete\n  daily:102 \"Watch 3 videos\" 1/3 +30 doing\n  daily:103 \"Spend 100 diamonds\" 0/100 +20 doing\n" +
            "  daily:104 \"Use speed up once\" 0/1 +10 doing\n  daily:105 \"Use a bomb once\" 0/1 +10 doing\n  daily:106 \"Score 100 points in one game\" 0/100 +20 doing");
        Host.Tap("DailyTaskUI.OnCloseBtnClick");
        Sees("red dot on DailyBtn", "diamonds 40,");
        Host.Tap("StartUI.OnDailyBtnClick");
        // The test expects a tap on an unfinished task to be refused and a tap on a complete one
        // to pay its +10 once.
        Assert.False(Host.Tap("daily:102"));
        Assert.True(Host.Tap("daily:101"));
        Sees("+10 rewarded", "diamonds 50,");
        Assert.False(Host.Tap("daily:101"));
        Host.Tap("DailyTaskUI.OnCloseBtnClick");
        // With the only complete task claimed, the red dot goes away.
        Sees("!red dot on DailyBtn", "diamonds 50,");
    }

    [Fact]
    public void Job16_BannersAndInterstitialsShowUntilTheAdsAreRemoved()
    {
        // A value-1 circle at world y 380 is expected to end the round soon after Play, without a
        // shot, so the game-over interstitial prints at once.
        var round = Round(1, "circle 0 380 1");
        Restart([.. round, .. Guarded]);
        Printed();
        Play(0.5f);
        string printed = Printed();
        Assert.Contains("[android] showBannerAd\n", printed);
        Assert.Contains("[android] showAdChaping interstitial_gameover_show interstitial_gameover\n", printed);
        Host.Tap("ReliveUI.OnNothanksBtnClick");
        Assert.Contains("[android] showAdChaping interstitial_nothanks_show interstitial_nothanks\n", Printed());
        Host.Tap("OverUI.OnRePlayBtnclick");
        Host.Wait(1);
        Host.Tap("GameUI.OnPauseBtnClick");
        // Pausing hides the banner before showing the pause interstitial.
        Assert.Contains("[android] hideBannerAd\n[android] showAdChaping interstitial_pause_show interstitial_pause_show\n", Printed());
        Host.Tap("PauseUI.OnContinueBtnClick");
        Idle();
        Assert.Contains("[android] showAdChaping interstitial_nooperation_show interstitial_nooperation\n", Printed());
        Away();
        Assert.Contains("[android] showAdChaping interstitial_backstage_show interstitial_backstage\n", Printed());
        Host.Tap("GameUI.OnPauseBtnClick");
        Host.Tap("PauseUI.OnMainMenuBtnClick");
        Host.Tap("StartUI.OnLuckBtnClick");
        Assert.Contains("[android] showBannerAd\n", Printed());
        // Reported as bought straight through the SDK callback with the store's remove-ads id.
        SDKManager.Instance.M2U_Buycompleted(ShopManager.Instance.removeAdsForAdndroid);
        Host.Tap("PinBallUI.OnBackBtnClick");
        // The same flow is run again on the same preferences with ads removed: the click events
        // still print, but no interstitial or banner does.
        Restart(round);
        Play(0.5f);
        Host.Tap("ReliveUI.OnNothanksBtnClick");
        Host.Tap("OverUI.OnRePlayBtnclick");
        Host.Tap("GameUI.OnPauseBtnClick");
        Host.Tap("PauseUI.OnContinueBtnClick");
        Idle();
        Away();
        Host.Tap("GameUI.OnPauseBtnClick");
        Host.Tap("PauseUI.OnMainMenuBtnClick");
        Host.Tap("StartUI.OnLuckBtnClick");
        printed = Printed();
        Assert.Contains("state PINBALL", Screen);
        Assert.Contains("SBTJ event_click nothanks_click", printed);
        Assert.Contains("SBTJ event_click pause_click", printed);
        Assert.DoesNotContain("showAdChaping", printed);
        Assert.DoesNotContain("showBannerAd", printed);
    }

    // Two minutes without a touch.
    static void Idle()
    {
        // Moves the recorded start of inactivity back by 121 instead of waiting; one frame lets
        // the game see it.
        SDKManager.Instance.noOpStartTime -= 121;
        EngineHost.Frame();
    }

    // Three minutes in the background.
    static void Away()
    {
        EngineHost.Focus(false);
        // enterBackTime is private and a long, so it is read and moved back 181 by reflection
        // while the game is out of focus.
        FieldInfo left = typeof(SDKManager).GetField("enterBackTime", BindingFlags.NonPublic | BindingFlags.Instance);
        left.SetValue(SDKManager.Instance, (long)left.GetValue(SDKManager.Instance) - 181);
        EngineHost.Focus(true);
        // Regaining focus is then followed by 2.1 s of frames before the printed check.
        Host.Wait(2.1f);
    }

    [Fact]
    public void Job17_ATipStaysUntilClosed()
    {
        Play();
        // Host passes the words after the method name as the tip text.
        Host.Tap("UIManager.ShowTipUI Mind the line");
        Sees("  TipUI: TipLabel \"Mind the line\"", "tip: \"Mind the line\"");
        Host.Wait(5);
        Sees("tip: \"Mind the line\"");
        // While a tip is shown the test expects the pause tap to be refused, and after hiding it
        // to be accepted.
        Assert.False(Host.Tap("GameUI.OnPauseBtnClick"));
        Host.Tap("UIManager.HideTipUI");
        Sees("!TipUI", "!tip:");
        Assert.True(Host.Tap("GameUI.OnPauseBtnClick"));
    }

    // Billing was asked for the product and answered unpaid, nothing changed; then the purchase completes.
    void Bought(string sku, params string[] unpaid)
    {
        // The short wait lets the billing request print before it is checked.
        Host.Wait(0.1f);
        Assert.Contains("[android] buyProduct com.melrira.bulletball." + sku + ": not paid", Printed());
        // The screen must still show the unpaid expectations before the purchase is reported as
        // complete.
        Sees(unpaid);
        SDKManager.Instance.M2U_Buycompleted("com.melrira.bulletball." + sku);
        // One frame lets the screen follow the completed purchase.
        EngineHost.Frame();
    }

    // The line of the screen that starts with the given words, a coin's bobbing left out.
    static string Line(string screen, string start) =>
        Regex.Replace(screen.Split("\n" + start)[1].Split('\n')[0], @"(coin \d at \(\d+), \d+", "$1");
}
