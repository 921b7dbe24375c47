/*
 * Tests drive the trunk mini game through MiniGamesManager and compare its layout with the preset
 * strings in MGTrunkPresets. A preset is a 35-character string read row by row as 5 rows of 7
 * columns. In it, '0' is an empty cell and a digit is a cell of the element with that id. The game
 * logs its grid under "[MGTrunk] Grid:", and LoggedGrid reads that grid back into the same
 * 35-character form.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MiniGameTests
{
    static IEnumerable<string> Presets(int minMoves)
    {
        // Presets for a move count are the public fields whose names start with "p_" and that
        // count, read by reflection from a new instance.
        return typeof(MGTrunkPresets).GetFields().Where(f => f.Name.StartsWith("p_" + minMoves)).Select(f => (string)f.GetValue(new MGTrunkPresets()));
    }

    static string LoggedGrid()
    {
        var log = Harness.Log.ToString();
        // Takes the five lines after the header, checks that each is 7 cells wide and joins them
        // into the 35-character preset form.
        var lines = log.Substring(log.IndexOf("[MGTrunk] Grid:")).Split('\n').Skip(1).Take(5).ToList();
        Assert.All(lines, l => Assert.Equal(7, l.Length));
        return string.Concat(lines);
    }

    [Fact]
    public void TheTrunkGameLaysOutAPresetAndGoesAway()
    {
        var scene = Harness.Load(5);
        scene.MiniGames.ShowMiniGame(MiniGamesManager.MiniGameName.MGTrunk);
        var game = (MGTrunk)scene.MiniGames.currentMiniGame;
        Assert.False(game.isStandalone);
        Assert.Same(scene.MiniGames.transform, game.transform.parent);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), game.transform.localScale);

        var grid = LoggedGrid();
        // The laid-out grid must equal one of the presets for 2 to 7 moves.
        Assert.Contains(grid, Enumerable.Range(2, 6).SelectMany(Presets));
        var shown = game.GetComponentsInChildren<MGTrunkElement>();
        // There is one element object for each distinct non-zero digit in the grid.
        Assert.Equal(grid.Where(c => c != '0').Distinct().Count(), shown.Length);
        foreach (var element in shown)
        {
            // An element's snap point must be its digit's first cell; for example, row 1, column 3
            // is index 1*7+3 = 10.
            Assert.Equal(grid.IndexOf((char)('0' + element.id)), element.currentSnapPoint.row * 7 + element.currentSnapPoint.column);
        }

        scene.MiniGames.HideMiniGame();
        // A second HideMiniGame must do no harm. The game object is gone only after the next
        // frame, so the test checks it then with Unity's null comparison.
        scene.MiniGames.HideMiniGame();
        Assert.Null(scene.MiniGames.currentMiniGame);
        Engine.Frame(1.0f / 60);
        Assert.True(game == null);
        Assert.Equal(0, scene.MiniGames.transform.childCount);
    }

    [Fact]
    public void PresetsClampTheirGroupAndGiveElementsByIdAtTheirFirstCell()
    {
        var scene = Harness.Load(7);
        scene.MiniGames.ShowMiniGame(MiniGamesManager.MiniGameName.MGTrunk);

        var presets = new MGTrunkPresets();
        // Requested groups are clamped: 0 gives the 2-move presets, 10 the 7-move presets, and 4
        // stays 4. Elements come back sorted by id, with pos.x as the column and pos.y as the row.
        foreach (var (asked, group) in new[] { (0, 2), (10, 7), (4, 4) })
        {
            var elements = presets.GetPresetElements(asked);
            Assert.Equal(elements.OrderBy(e => e.elementId).Select(e => e.elementId), elements.Select(e => e.elementId));
            Assert.Contains(Presets(group), preset => elements.All(e =>
                preset.IndexOf((char)('0' + e.elementId)) == (int)e.pos.y * 7 + (int)e.pos.x));
        }
    }

    [Fact]
    public void ALaterElementOverwritesASharedCell()
    {
        var scene = Harness.Load();
        scene.MiniGames.ShowMiniGame(MiniGamesManager.MiniGameName.MGTrunk);
        var elements = scene.MiniGames.GetComponentsInChildren<MGTrunkElement>(true);
        elements[0].currentSnapPoint = new MGTrunk.SnapPoint(0, 0);
        elements[1].currentSnapPoint = new MGTrunk.SnapPoint(2, 2);

        var randomizer = new MGTrunkRandomizer();
        // Element 1 fills a 3-by-3 block from (0,0), and element 2 a 2-by-2 block from (2,2).
        // Their shared cell (2,2) prints 2, so the element added later wins.
        randomizer.CalculateMoves(null, Vector2.zero, new List<MGTrunkElement> { elements[0], elements[1] });
        Assert.Equal("1110000\n1110000\n1122000\n0022000\n0000000\n", randomizer.ToString().Replace("\r", ""));
    }
}
