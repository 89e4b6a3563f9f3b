/*
 * Tests that drive the game with text commands passed to Play.Run ("on"/"off" for a channel and
 * key, "cc" for a channel, control and value, "wait" for seconds, "click" for a button). They then
 * check the state read through Play.parameters, the two InputManagers and the active scene index.
 * Every test first calls Begin, directly or through EndRound, so it starts from fresh scenes and
 * released controls. EndRound plays a round to its end with a chosen set of pours, for the tests
 * that check what follows the end.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is static: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// This is a property, so each access reads Play.parameters again; after a scene reload it
    /// gives the new object, which is why J8 keeps its own reference to the old one.
    /// </summary>
    static Parameters p => Play.parameters;

    /// <summary>Builds the scenes as the start does, then lets go of what an earlier test held.</summary>
    static void Begin(string rare, string common)
    {
        Play.Setup(rare, common);
        // Releases keys 0, 4 and 5 and sets controls 0 and 10 to zero on both channels, so a key
        // or fader left up by a previous test can't act on the new scenes.
        foreach (int channel in new[] { 1, 2 })
        {
            Lines($"off {channel} 0", $"off {channel} 4", $"off {channel} 5", $"cc {channel} 0 0", $"cc {channel} 10 0");
        }
    }

    static void Lines(params string[] lines)
    {
        // A test fails as soon as a reply contains "cannot read"; a null reply counts as accepted
        // through the ?? "".
        foreach (string line in lines) { Assert.DoesNotContain("cannot read", Play.Run(line) ?? ""); }
    }

    /// <summary>Starts a round, pours potions ("r100 g50": a hundred red pours, then fifty green) and
    /// lets the life run out.</summary>
    static void EndRound(string pours)
    {
        Begin("B", "B");
        // A short press of key 5 starts the round, which J1 checks with channel 2.
        Lines("on 1 5", "wait 0.02", "off 1 5");
        foreach (string pour in pours.Split(' '))
        {
            // Each token is a colour letter and a count, so "b70" makes seventy calls with only
            // the blue argument set to 1.
            for (int i = int.Parse(pour.Substring(1)); i > 0; i--)
            {
                p.affectColorCauldron(pour[0] == 'r' ? 1 : 0, pour[0] == 'g' ? 1 : 0, pour[0] == 'b' ? 1 : 0);
            }
        }
        // Life is left just above zero and the 0.04 s wait lets the round's own countdown end it.
        p.cauldronLife = 0.01f;
        Lines("wait 0.04");
        Assert.True(p.isEnded());
    }

    static int Scene => SceneManager.GetActiveScene().buildIndex;

    /// <summary>
    /// Gives the name of the one active child of p.d, or null when none is active; SingleOrDefault
    /// throws if two are active, so callers also check that at most one house shows.
    /// </summary>
    static string House() => p.d.transform.Cast<Transform>().SingleOrDefault(h => h.gameObject.activeSelf)?.gameObject.name;

    [Fact]
    public void J1_HeldKeyStartsTheRoundAndLifeFalls()
    {
        Begin("B", "B");
        // With no key held, a second passes without a start and life stays at 30; after a second
        // with key 5 held it is near 29, and the timer text and the thermometer follow it.
        Lines("wait 1");
        Assert.False(p.isStarted());
        Assert.Equal(30, p.cauldronLife);

        Lines("on 2 5", "wait 1");
        Assert.True(p.isStarted());
        Assert.Contains("start", p.starter.triggers);
        Assert.Contains("start", p.fond.triggers);
        Assert.Equal(29, p.cauldronLife, 1);
        Assert.Equal("Timer : " + p.cauldronLife, p.display.text);
        Assert.Equal(p.cauldronLife, p.thermometre.floats["Temperature"]);
    }

    [Fact]
    public void J2_TasksWaitAboveThenLandAndGoToTheirSide()
    {
        Begin("A", "B");
        Assert.True(Play.left.actualOne == null);
        Lines("wait 1");
        foreach (InputManager manager in new[] { Play.left, Play.right })
        {
            Experience task = manager.actualOne;
            Assert.Equal(manager == Play.left, task.isLeft());
            Assert.Equal(manager == Play.left, task.transform.position.x < 0);
            Assert.Equal(-0.5f, task.transform.position.y, 0.3f);
        }
        // Tasks still above y = 4 are the queued next ones, and there must be exactly one for each
        // side.
        var waiting = PlayerLoop.scene.Select(g => g.GetComponent<Experience>()).Where(e => e is not null && e.transform.position.y > 4);
        Assert.Equal(new[] { false, true }, waiting.Select(e => e.isLeft()).OrderBy(l => l));

        // Prefab 0 must come up in 120 to 280 of 2000 draws, that is 6% to 14%.
        int rare = Enumerable.Range(0, 2000).Count(_ => Play.left.actualOne.spawner.RandomPrefab() == 0);
        Assert.InRange(rare, 120, 280);
    }

    [Fact]
    public void J3_RopeCoolsUpToTheMaximumWhileHeldAndReleaseReplacesIt()
    {
        Begin("A", "A");
        Lines("wait 1");
        var task = (ExperienceA)Play.left.actualOne;
        p.cauldronLife = 28;
        Lines("cc 1 10 32", "on 1 0", "wait 1");
        // Fader 32 gives 32/127 ≈ 0.252, so the rope child sits near 1.2, the emission rate is
        // near 3.78 and the water quantity near 0.748, while life climbs from 28 to the maximum.
        float fader = 32 / 127f;
        Assert.Equal(4.76f * fader, task.transform.GetChild(0).GetChild(0).localPosition.y, 3);
        Assert.Equal(fader * 15, task.fx_fluid.emission.rateOverTime, 3);
        Assert.Equal(p.cauldronMaxLife, p.cauldronLife);
        Assert.Equal(1 - fader, p.waterQuantity, 2);

        // Unity's == reports a destroyed object as null, so this shows that releasing key 0
        // destroyed the task; a new ExperienceA takes its place within a second.
        Lines("off 1 0", "wait 0.02");
        Assert.True(task == null);
        Lines("wait 1");
        Assert.IsType<ExperienceA>(Play.left.actualOne);
    }

    [Fact]
    public void J4_KnobTintsTheTaskBlueAndReleaseReplacesIt()
    {
        Begin("B", "B");
        Lines("wait 1");
        Experience task = Play.left.actualOne;
        var sprite = task.gameObject.GetComponent<SpriteRenderer>();
        // Knob 64 tints the sprite blue and knob 20 turns it back to white, so the change happens
        // somewhere between those values.
        Lines("on 1 0", "cc 1 0 64", "wait 0.1");
        Assert.Equal(Color.blue, sprite.color);
        Lines("cc 1 0 20", "wait 0.1");
        Assert.Equal(Color.white, sprite.color);
        Lines("off 1 0", "wait 0.02");
        Assert.True(task == null);
    }

    [Fact]
    public void J5_KeptVialPoursIntoTheBrewUntilEmpty()
    {
        Begin("C", "C");
        Lines("wait 1");
        var task = (ExperienceC)Play.left.actualOne;
        Assert.NotEqual(task.fioles[0].potion, task.fioles[1].potion);

        // Key 4 keeps vial 1, destroys vial 0 and hides the task's own sprite.
        Lines("on 1 4", "wait 0.1");
        Assert.Equal(1, task.fioleActuelle);
        Assert.True(task.fioles[0] == null);
        Assert.False(task.gameObject.GetComponent<SpriteRenderer>().enabled);

        Fiole kept = task.fioles[1];
        float full = kept.getQuantite();
        // With the knob at 127 the kept vial drains, its mask height follows quantity / 10, and
        // the pipe sound and the fluid effect run.
        Lines("cc 1 0 127", "wait 0.1");
        Assert.True(kept.getQuantite() < full);
        Assert.Equal(kept.getQuantite() / 10, kept.gameObject.GetComponentInChildren<SpriteMask>().transform.localScale.y, 3);
        Assert.Equal(1, kept.waterPipeSource.volume);
        Assert.True(kept.fx_fluid.isEmitting);
        Color potion = kept.potion.potionColor, brew = p.solutionSprite.color;
        // A positive dot product means the brew shares at least one colour channel with the
        // potion.
        Assert.True(brew.r * potion.r + brew.g * potion.g + brew.b * potion.b > 0);

        // Pouring for another 1.5 s empties the vial, and the task is destroyed.
        Lines("wait 1.5");
        Assert.True(task == null);
    }

    [Fact]
    public void J6_PotionRaisesItsFirstChannelWaterGreysAndEveryChannelFades()
    {
        Begin("B", "B");
        Lines("on 1 5", "wait 0.02");
        // Fifty pours of (0, 1, 1) raise only green, to 5/30, the first channel set in the call.
        for (int i = 0; i < 50; i++) { p.affectColorCauldron(0, 1, 1); }
        Lines("wait 0.02");
        Assert.Equal(new Color(0, 5 / 30f, 0), p.solutionSprite.color, new ColorNear());

        // After a second green has fallen to 4.6/30, about 0.4/30 per second.
        Lines("wait 1");
        Assert.Equal(new Color(0, 4.6f / 30, 0), p.solutionSprite.color, new ColorNear());

        // Strong cooling brings every channel to the same grey of 20/30.
        p.Cool(1000);
        Lines("wait 0.02");
        Assert.Equal(new Color(20 / 30f, 20 / 30f, 20 / 30f), p.solutionSprite.color, new ColorNear());
    }

    [Fact]
    public void J7_EndingClearsTasksAndShowsTheHouseTwoSecondsLater()
    {
        // Red and green at 100 each end on the yellow house, which must not show at 1.9 s and must
        // show at 2.1 s together with fin.
        EndRound("r100 g100");
        Assert.True(Play.left.actualOne == null && Play.right.actualOne == null);
        Assert.DoesNotContain(PlayerLoop.scene, g => g.GetComponent<Experience>() is not null);
        Assert.True(p.endAnimation.playing);
        Lines("wait 1.9");
        Assert.Null(House());
        Assert.False(p.fin.activeSelf);
        Lines("wait 0.2");
        Assert.Equal("yellow", House());
        Assert.True(p.fin.activeSelf);
    }

    /// <summary>
    /// The last row pours all three colours, blue thirty short of the other two, and must give the
    /// ruins instead of the yellow that red and green alone give.
    /// </summary>
    [Theory]
    [InlineData("r100 b100", "magenta")]
    [InlineData("g100 b100", "cyan")]
    [InlineData("g100 b70 r100", "ruins")]
    public void LeadingMixPicksTheHouseAndACloseLeadGivesTheRuins(string pours, string house)
    {
        EndRound(pours);
        Lines("wait 2.1");
        Assert.Equal(house, House());
    }

    [Theory]
    [InlineData("on 1 4", 1)]
    [InlineData("on 2 0", 0)]
    public void J8_AfterFiveSecondsTheKeyChoosesTheNextScene(string press, int scene)
    {
        EndRound("r100");
        Parameters ended = p;
        // Keys pressed during the first five seconds after the end do nothing: the scene stays 0
        // and the ended Parameters object is not destroyed.
        Lines("on 1 4", "on 2 0", "wait 1", "off 1 4", "off 2 0", "wait 4");
        Assert.True(ended);
        Assert.Equal(0, Scene);

        // Key 4 on channel 1 loads scene 1; key 0 on channel 2 reloads scene 0 with a new round
        // that has not ended.
        Lines(press, "wait 0.2");
        Assert.Equal(scene, Scene);
        Assert.True(ended == null);
        if (scene == 0) { Assert.False(p.isEnded()); }
    }

    [Fact]
    public void J9_CreditsKeyGoesBackToTheGame()
    {
        Begin("B", "B");
        // Goes to scene 1 directly, where key 4 on channel 2 returns to scene 0.
        PlayerLoop.Load(1);
        Lines("wait 0.1");
        Assert.Equal(1, Scene);
        Lines("on 2 4", "wait 0.02");
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void J10_ButtonLoadsItsScene()
    {
        Begin("B", "B");
        PlayerLoop.Load(1);
        Lines("click 0", "wait 0.02");
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void J11_CauldronSlowsAndLiquidSinksWithLife()
    {
        Begin("B", "B");
        Lines("on 1 5", "wait 0.02");
        p.cauldronLife = 15;
        Lines("wait 0.02");
        // Life 15 gives an Animator speed of 15/30 + 0.3 = 0.8 and a liquid height of 0.5.
        Assert.Equal(p.cauldronLife / 30 + 0.3f, Play.cauldron.GetComponent<Animator>().speed, 4);
        Assert.Equal(p.cauldronLife / 30, Play.cauldron.transform.GetChild(0).localPosition.y, 4);
    }

    [Fact]
    public void J12_LaterKeyWinsAndChannelTwoKnobIsInverted()
    {
        Begin("C", "C");
        Lines("wait 1");
        var leftTask = (ExperienceC)Play.left.actualOne;
        var rightTask = (ExperienceC)Play.right.actualOne;
        // On channel 1, key 4 is pressed after key 0 and its vial wins; on channel 2 the knob at
        // 127 selects vial 0 but does not pour, the reverse of channel 1.
        Lines("on 1 0", "on 1 4", "cc 2 0 127", "on 2 0", "wait 0.1");
        Assert.Equal(1, leftTask.fioleActuelle);
        Assert.Equal(0, rightTask.fioleActuelle);

        float full = rightTask.fioles[0].getQuantite();
        Lines("wait 0.1");
        Assert.Equal(full, rightTask.fioles[0].getQuantite());
        Lines("cc 2 0 0", "wait 0.1");
        Assert.True(rightTask.fioles[0].getQuantite() < full);

        Lines("off 1 0", "off 1 4", "wait 0.02");
        Assert.True(leftTask == null);
    }

    [Fact]
    public void J13_SluiceLogsTheFaderAndOpensBelowHalf()
    {
        Begin("S", "S");
        Lines("wait 1");
        // Console output is captured and restored in finally, so a failing command can't leave it
        // redirected for later tests.
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { Lines("cc 1 10 32", "on 1 0", "wait 0.02", "cc 1 10 100", "wait 0.02"); }
        finally { Console.SetOut(console); }
        // 32/127 ≈ 0.25 is logged followed by "Open", then 100/127 ≈ 0.79 is logged with no
        // "Open"; Trim removes any "\r" left by the line split.
        Assert.Equal(new[] { (32 / 127f).ToString(), "Open", (100 / 127f).ToString() },
            output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()));
    }

    /// <summary>
    /// Colours match when the summed red, green and blue difference is under 0.001, and alpha is
    /// ignored.
    /// </summary>
    class ColorNear : System.Collections.Generic.IEqualityComparer<Color>
    {
        public bool Equals(Color a, Color b) => Math.Abs(a.r - b.r) + Math.Abs(a.g - b.g) + Math.Abs(a.b - b.b) < 0.001f;

        /// <summary>
        /// Every colour gets the same hash, so any hash-based comparison falls back to Equals and
        /// its tolerance.
        /// </summary>
        public int GetHashCode(Color c) => 0;
    }
}
