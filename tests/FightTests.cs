/*
 * Drives the booted game's FightManager through the food conveyor, food swaps, watermelon
 * shattering, background scrolling, knives, effect and sound pools, power-up timers and the Lua
 * combo message. Foods are the children of handleObj's "fruit" node whose names parse as integers,
 * ordered by local z, so the last one is the newest spawn. WithFoods sets a chosen food and an
 * unlocked list for the duration of an action, then restores both. Many checks count frames, so
 * those counts are tied to the tween and timer lengths in FightManager.
 */
using System.Collections.Generic;
using System.Linq;
using ShatterToolkit;
using UnityEngine;
using Xunit;

public class FightTests : GameTest
{
    static FightManager Fight
    {
        get { return FightManager.Instance; }
    }

    static List<Transform> Children(Transform parent)
    {
        return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).ToList();
    }

    static List<Transform> Foods()
    {
        // Only children named by a numeric food id count, so effects such as "eff_juice(Clone)"
        // that share the node are skipped.
        return Children(Fight.handleObj.Find("fruit")).Where(t => int.TryParse(t.name, out _)).OrderBy(t => t.localPosition.z).ToList();
    }

    static Transform Knife(string id)
    {
        return Fight.KnifeCtrl.transform.Find(id);
    }

    [Fact]
    public void ReadySpawnsAFoodScrollsOneSpaceThenExecutes()
    {
        // Entering Execute first puts the fight into a known state before Ready is entered.
        Fight.SetStatus(FightStatus.Execute);
        var foods = Foods();
        float handleZ = Fight.handleObj.position.z;
        // Entering Ready hides the knife and spawns one food 45 units beyond the last one.
        Fight.SetStatus(FightStatus.Ready);
        Assert.False(Fight.KnifeCtrl.gameObject.activeSelf);
        Assert.Equal(foods.Count + 1, Foods().Count);
        Assert.Equal(foods.Last().localPosition.z + 45, Foods().Last().localPosition.z, 3);
        // After 77 frames the handle has moved back 45 units, one food spacing. The knife is shown
        // again and the nearest food has been removed, so the count is back where it started.
        Game.Frames(77);
        Assert.Equal(handleZ - 45, Fight.handleObj.position.z, 3);
        Assert.True(Fight.KnifeCtrl.gameObject.activeSelf);
        Assert.Equal(foods.Count, Foods().Count);
        Assert.DoesNotContain(foods[0], Foods());
        Assert.Equal(FightStatus.Ready, Fight.Status);
        // Eleven more frames end Ready and switch the fight to Execute.
        Game.Frames(11);
        Assert.Equal(FightStatus.Execute, Fight.Status);
    }

    /// <summary>Runs with only the given foods unlocked and ufoodid set to chosen.</summary>
    static void WithFoods(int chosen, int[] unlocked, System.Action action)
    {
        var data = Player.data;
        // Both values are kept in a tuple so the finally block can restore them even if the action
        // throws.
        var (ufoodid, unLockFoods) = (data.ufoodid, data.unLockFoods);
        data.ufoodid = chosen;
        data.unLockFoods = unlocked.ToList();
        try
        {
            action();
        }
        finally
        {
            (data.ufoodid, data.unLockFoods) = (ufoodid, unLockFoods);
        }
    }

    [Fact]
    public void ChangeFoodPutsTheChosenFoodInTheDiscardedSlotForThreeSpawns()
    {
        // Food 1003 is chosen while only 1002 is unlocked, so any 1003 that appears can only come
        // from the choice.
        WithFoods(1003, new[] { 1002 }, () =>
        {
            var last = Foods().Last();
            int count = Foods().Count;
            // ChangeFood replaces the last food in place: the count and z stay the same, the name
            // becomes 1003 and isChoose turns on.
            Fight.ChangeFood();
            Game.Frames(1);
            Assert.Equal(count, Foods().Count);
            Assert.Equal("1003", Foods().Last().name);
            Assert.Equal(last.localPosition.z, Foods().Last().localPosition.z, 3);
            Assert.True(Fight.isChoose);

            var names = new List<string>();
            string log = Game.Capture(() =>
            {
                // Each Execute-then-Ready cycle spawns one food. The chosen 1003 fills the first
                // two spawns, then the unlocked 1002 returns and isChoose clears.
                for (int i = 0; i < 3; i++)
                {
                    Fight.SetStatus(FightStatus.Execute);
                    Fight.SetStatus(FightStatus.Ready);
                    names.Add(Foods().Last().name);
                }
            });
            Assert.Equal(new[] { "1003", "1003", "1002" }, names);
            Assert.False(Fight.isChoose);
            // Splitting the log on the Lua call and skipping the first piece counts the calls, so
            // exactly one ResetUseState message must be sent over the three spawns.
            Assert.Single(log.Split("LUA: MainWindow.ResetUseState").Skip(1));
            // These frames let the pending scrolls finish before the next test runs.
            Game.Frames(90);
        });
    }

    [Fact]
    public void WatermelonPartsShatterOnlyWhileInvincibleAndGetConsecutiveIndices()
    {
        WithFoods(1002, new[] { 1002 }, () =>
        {
            foreach (bool invincible in new[] { false, true })
            {
                // Each pass sets invincible and then spawns a watermelon with two parts. The
                // parts' ShatterTool is enabled only while invincible, and the second part's Index
                // is one past the first.
                Fight.invincible = invincible;
                Fight.ChangeFood();
                var parts = Children(Foods().Last()).Select(t => t.GetComponent<ShatterTool>()).ToList();
                Assert.Equal(2, parts.Count);
                Assert.All(parts, part => Assert.Equal(invincible, part.enabled));
                Assert.Equal(parts[0].Index + 1, parts[1].Index);
            }
            // Cleared so that later tests do not start invincible.
            Fight.invincible = false;
        });
    }

    [Fact]
    public void BackgroundLeapfrogsAndDeskClothNeverRepeats()
    {
        Fight.SetStatus(FightStatus.Execute);
        var bgs = Children(Fight.handleObj).Where(t => t.name == "bg1(Clone)").ToList();
        var nearest = bgs.OrderBy(t => t.position.z).First();
        float nearestZ = nearest.localPosition.z;
        Vector3 position = Fight.handleObj.position;
        // Placing the handle so the nearest background piece lies 600 units behind the knife
        // triggers the leapfrog on the next frame. That piece then jumps ahead by two background
        // lengths, 2 × 494.79.
        Fight.handleObj.position = new Vector3(0, 0, Fight.KnifeCtrl.transform.position.z - nearest.localPosition.z - 600);
        Game.Frames(1);
        // The handle is put back right after the frame, so the positions other tests read are
        // unchanged.
        Fight.handleObj.position = position;
        Assert.Equal(nearestZ + 2 * 494.79f, nearest.localPosition.z, 2);

        string previous = null;
        for (int i = 0; i < 10; i++)
        {
            // Each call gives every background piece one shared desk texture, and that texture
            // must differ from the previous one.
            Fight.RandChangDeskTexture();
            var textures = bgs.Select(t => t.GetComponent<Renderer>().material.mainTexture.name).Distinct().ToList();
            Assert.Single(textures);
            Assert.NotEqual(previous, textures[0]);
            previous = textures[0];
        }
    }

    [Fact]
    public void TryKnifeShowsOnlyTheChosenKnifeAndAutoCutMovesIt()
    {
        Assert.True(Knife("2001").gameObject.activeSelf);
        Assert.False(Knife("2002").gameObject.activeSelf);
        // TryKnife shows only the given knife and makes it vCurKnife; switching back hides the
        // other knife again.
        Fight.TryKnife(2002);
        Assert.True(Knife("2002").gameObject.activeSelf);
        Assert.False(Knife("2001").gameObject.activeSelf);
        Assert.Same(Knife("2002"), Fight.KnifeCtrl.vKLCtrl.vCurKnife);
        Fight.TryKnife(2001);
        Assert.False(Knife("2002").gameObject.activeSelf);
        Assert.Same(Knife("2001"), Fight.KnifeCtrl.vKLCtrl.vCurKnife);

        float z = Fight.KnifeCtrl.transform.localPosition.z;
        // AutoCut must move the knife forward by moveDis within six frames.
        Fight.AutoCut();
        Game.Frames(6);
        Assert.Equal(z + Fight.KnifeCtrl.moveDis, Fight.KnifeCtrl.transform.localPosition.z, 3);
    }

    [Fact]
    public void EffectPoolGrowsToFiveThenReusesAndEffectsHide()
    {
        var fruit = Fight.handleObj.Find("fruit");
        // Six juice effects are played, but no more than five "eff_juice(Clone)" objects ever
        // exist, so the sixth reuses one from the pool.
        for (int i = 1; i <= 6; i++)
        {
            Fight.PlayEffect(1003, new Vector3(i, 0, 0));
            Game.Frames(1);
            Assert.Equal(System.Math.Min(i, 5), Children(fruit).Count(t => t.name == "eff_juice(Clone)"));
        }
        Fight.PlayEffect(10002, Vector3.zero);
        Game.Frames(1);
        var baozha = Children(fruit).Single(t => t.name == "eff_baozha(Clone)");
        // The effect for 10002 must hide itself within 101 frames.
        Game.Frames(101);
        Assert.False(baozha.gameObject.activeSelf);
    }

    [Fact]
    public void SoundIsSilentWhenMutedAndPooledOnceLoaded()
    {
        var audio = Fight.handleObj.Find("Audio Source").GetComponent<AudioSource>();
        audio.clip = null;
        // At volume 0, PlaySound assigns no clip at all.
        Player.data.volume = 0;
        Fight.PlaySound(Fight.barrierId);
        Game.Frames(2);
        Assert.Null(audio.clip);
        Player.data.volume = 1;
        Fight.PlaySound(Fight.barrierId);
        Game.Frames(2);
        Assert.Equal("obs2", audio.clip.name);
        var barrier = audio.clip;
        Fight.PlaySound(1001);
        Game.Frames(2);
        Assert.Equal("cut", audio.clip.name);
        Fight.PlaySound(Fight.barrierId);
        // The barrier clip comes back as the same object with no frames waited, because it was
        // kept after its first load.
        Assert.Same(barrier, audio.clip);
    }

    [Fact]
    public void PowerUpTimersRestartAndMidasSpawnsOnlyTheGoldFood()
    {
        float deltaTime = Time.deltaTime;
        // deltaTime is forced to 1 so that timers driven by it advance by one unit per frame.
        Time.deltaTime = 1;
        try
        {
            Fight.DoubelFruit();
            Game.Frames(100);
            // A second DoubelFruit call after 100 frames restarts the timer. CancelDouble is
            // therefore still pending 200 frames after the first call and fires within 21 more.
            Fight.DoubelFruit();
            Game.Frames(100);
            Assert.True(Fight.IsInvoking("CancelDouble"));
            Game.Frames(21);
            Assert.False(Fight.IsInvoking("CancelDouble"));

            // isChoose is cleared so that a leftover choice cannot replace the Midas spawn.
            Fight.isChoose = false;
            Fight.MidasTouch();
            WithFoods(1003, new[] { 1003 }, () =>
            {
                // While Midas is on, Ready spawns gold food 1001 even though 1003 is both chosen
                // and unlocked.
                Fight.SetStatus(FightStatus.Ready);
                Assert.Equal("1001", Foods().Last().name);
            });
            // Within 61 frames the Midas timer has ended and the fight is back in Execute.
            Game.Frames(61);
            Assert.False(Fight.IsInvoking("CancelMidas"));
            Assert.Equal(FightStatus.Execute, Fight.Status);
        }
        finally
        {
            Time.deltaTime = deltaTime;
        }
    }

    [Fact]
    public void ThreeRisingIdsInARowCallLuaIncentive()
    {
        var lua = SingletonCS<XLuaMgr>.Instance;
        // The field is cleared so the check sees only what the calls below set.
        lua.LoadString("MainWindow.incentive = nil");
        // The ids 1, 3, 4 and 5 must leave incentive unset; adding 6 must then set it to 2.
        foreach (int id in new[] { 1, 3, 4, 5 }) Fight.CheckContinuous(id);
        Assert.Null(lua.LuaEnv.Global.Get<XLua.LuaTable>("MainWindow").Get<object>("incentive"));
        Fight.CheckContinuous(6);
        Assert.Equal(2, lua.LuaEnv.Global.Get<XLua.LuaTable>("MainWindow").Get<int>("incentive"));
    }
}
