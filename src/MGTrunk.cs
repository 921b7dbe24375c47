using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trunk-search mini-game on a grid of width by height cells. Init lays out a preset: its elements
/// go to their cells, the others are hidden.
/// </summary>
public class MGTrunk : MiniGame
{
    public static MGTrunk Instance { get; private set; }

    public int width = 7;
    public int height = 5;

    public class SnapPoint
    {
        public int column;
        public int row;

        public SnapPoint(int column, int row)
        {
            this.column = column;
            this.row = row;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The preset has difficulty + 2 minimum moves; the second argument does not change the layout.
    /// </summary>
    public override void Init(int difficulty, int parameter)
    {
        var presetElements = new MGTrunkPresets().GetPresetElements(difficulty + 2);
        var shownElements = new List<MGTrunkElement>();

        foreach (var element in GetComponentsInChildren<MGTrunkElement>(true))
        {
            var preset = presetElements.Find(p => p.elementId == element.id);
            element.gameObject.SetActive(preset != null);
            if (preset == null) continue;

            element.currentSnapPoint = new SnapPoint((int)preset.pos.x, (int)preset.pos.y);
            shownElements.Add(element);
        }

        var randomizer = new MGTrunkRandomizer();
        randomizer.CalculateMoves(null, Vector2.zero, shownElements);
        Debug.Log("[MGTrunk] Grid:\n" + randomizer);
    }
}
