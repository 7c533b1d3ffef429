/*
 * Checks the game's data tables through the running game. One test checks that every world-map
 * briefing shows three non-empty rule lines, and that the challenge button changes them for every
 * spot but the first. The other checks that every stage scene, normal and challenge, loads a wave
 * list with enemies, and that the arena loads a long one. Both tests drive the host with text
 * commands through Run and end by checking that the captured log holds no exception text.
 */
using System.Linq;
using DataInfo;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    [Fact]
    public void EveryBriefingShowsThreeRuleLinesOfItsStageAndItsChallenge()
    {
        Boot();
        // Twenty spot records, all cleared on difficulty 2 with clearNormal set, are saved and the
        // host is reset, so the boot inside ToMap starts from that save with every map button
        // open.
        RobotMgr.instance.gameData.spotDatas = Enumerable.Range(0, 20).Select(i => new SpotData { id = i, clearDifficulty = 2, clearNormal = true }).ToList();
        GameMgr.instance.Save();
        EngineHost.Reset();
        ToMap();
        for (int spot = 0; spot < 20; spot++)
        {
            Run("press Spot_" + spot.ToString("00"));
            string[] rules = Rules();
            Assert.All(rules, line => Assert.NotEqual("", line));
            // Spot 0's challenge button is not checked. For the others, pressing it must change at
            // least one of the three lines, since NotEqual on arrays compares element by element.
            if (spot > 0)
            {
                Run("press Btn_Challenge");
                Assert.NotEqual(rules, Rules());
            }
            // Each spot's briefing is closed, with game time on both sides of the close press,
            // before the next spot is pressed.
            Run("wait 0.6");
            Run("press Btn_SpotClose");
            Run("wait 0.6");
        }
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void EveryStageAndItsChallengeTwinLoadTheirWaves()
    {
        Boot();
        for (int stage = 0; stage < MainScene.SpotCount; stage++)
        {
            foreach (bool challenge in new[] { false, true })
            {
                // challengeMode is set before each load so the newly loaded scene sees it. Stage 0
                // is the tutorial scene and the others use two-digit names, so stage 3 loads
                // StageFix_03.
                GameMgr.instance.challengeMode = challenge;
                EngineHost.LoadScene(stage == 0 ? "StageFix_Tutorial" : "StageFix_" + stage.ToString("00"));
                Run("wait 0.1");
                WaveMaker waves = Object.FindObjectOfType<WaveMaker>();
                Assert.NotEmpty(waves.waves);
                // A wave may have no enemies only when it is marked to skip.
                Assert.All(waves.waves, wave => Assert.True(wave.skip || wave.enemies.Count > 0));
            }
        }
        // Challenge mode is cleared before the arena loads. The arena must hold at least fifty
        // waves.
        GameMgr.instance.challengeMode = false;
        EngineHost.LoadScene("StageFix_ArenaC");
        Run("wait 0.1");
        Assert.True(Object.FindObjectOfType<WaveMaker>().waves.Count >= 50);
        Assert.DoesNotContain("Exception", Log);
    }

    /// <summary>
    /// Reads the three rule-line Text objects by name, in a fixed order, so two calls can be
    /// compared element by element.
    /// </summary>
    static string[] Rules()
    {
        return new[] { "RuleLine1_Text", "RuleLine2_Text", "RuleLine3_Text" }.Select(TextOf).ToArray();
    }
}
