using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Стартовые заготовки с отрицательным лабиринтом, 0 - пустая клетка, остальные цифры - показывают id элемента
/// </summary>
public class MGTrunkPresets
{
    /// <summary>
    /// Only public instance fields are picked up by the constructor, and every field with this
    /// prefix must be a string, or the cast there throws.
    /// </summary>
    public const string PRESET_PREFIX = "p_"; // Блоки в которых в начале имени поля будет стоять этот префикс попадут в пул заготовок
    private Dictionary<string, string> presets;

    // Формат такой: p_{Минимальная длинна пути до выхода}_{Индекс}
    // 0 - пустые клетки, цифра представляет id элемента, одинаковые цифры друг за другом - клетки одного элемента

    public string p_2_0 = "11122051112207111006044000000330000";
    public string p_2_1 = "22111002211144001110076033000000050";
    public string p_2_2 = "44022000002200005611173301110000111";

    public string p_3_0 = "44022070502206000111003311100001110";
    public string p_3_1 = "73300220600022111000011104461110000";
    public string p_3_2 = "00227443322000011160001110500111000";

    public string p_4_0 = "00007000064400332211100221115000111";
    public string p_4_1 = "02200440221110000111600711100005033";
    public string p_4_2 = "11150001113300111600044022000002207";

    public string p_5_0 = "60000071110050111440011122330002200";
    public string p_5_1 = "00002200605220440111033011100701110";
    public string p_5_2 = "02200000220560441117000111000011144";

    public string p_6_0 = "00000600011144221110022111330000065";
    public string p_6_1 = "00060001112244111223311165000000000";
    public string p_6_2 = "00000221116022111533011160000004400";

    public string p_7_0 = "44070220111022011100061113305000000";
    public string p_7_1 = "00000061110000111533011106220004422";
    public string p_7_2 = "00044500001110000111002211170220633";

    public MGTrunkPresets()
    {
        presets = new Dictionary<string, string>();
        // Reflection reads the values already set on this instance, so adding a preset only needs
        // a new public p_ field.
        foreach (FieldInfo info in this.GetType().GetFields())
        {
            string fieldName = info.Name;
            if (fieldName.StartsWith(PRESET_PREFIX))
            {
                // Выбираем все поля которые начинаются на PRESET_PREFIX
                presets.Add(fieldName, (string)info.GetValue(this));
            }
        }
    }

    public List<PresetElement> GetPresetElements(int minMoves)
    {
        List<PresetElement> elementsList = new List<PresetElement>();
        List<int> usedIds = new List<int>();

        // The range 2..7 matches the p_2 to p_7 groups above; a new group needs this bound
        // widened.
        minMoves = Mathf.Clamp(minMoves, 2, 7); // Тут пока фиксированные значения, если будут новые пресеты нужно будет поменять

        var group = presets.Where(x => x.Key.StartsWith(PRESET_PREFIX + minMoves.ToString())).ToDictionary(a => a.Key, a => a.Value);

        // The index is drawn from 0..Count-1, so each group must be numbered from 0 without gaps,
        // or the lookup throws KeyNotFoundException.
        string randomPreset = group[PRESET_PREFIX + minMoves.ToString() + "_" + UnityEngine.Random.Range(0, group.Count)];

        // Отделяем видимые элементы в пресете от пустых
        char[] presetChars = randomPreset.ToCharArray();
        int counterX = 0;
        int counterY = 0;
        PresetElement element = null;
        foreach (char c in presetChars)
        {
            int id = (int)Char.GetNumericValue(c);
            // Cells are read row by row, so the first cell met for an id becomes its position; for
            // a rectangular element that is its top-left cell.
            if (!usedIds.Contains(id) && id != 0 && c != ' ')
            {
                usedIds.Add(id);
                element = new PresetElement(id, new Vector2(counterX, counterY));
                elementsList.Add(element);
            }

            // Wraps to the next row after width cells; for example, with a width of 5, index 6
            // lands at (1, 1). Height is not checked here.
            if (counterX < MGTrunk.Instance.width - 1)
            {
                counterX += 1;
            }
            else
            {
                counterX = 0;
                counterY += 1;
            }
        }
        // Sorting by id makes the order independent of where each element first appears.
        elementsList = elementsList.OrderBy(e => e.elementId).ToList();

        return elementsList;
    }

    public class PresetElement
    {
        public int elementId;
        public Vector2 pos;

        public PresetElement(int elementId, Vector2 pos)
        {
            this.elementId = elementId;
            this.pos = pos;
        }
    }
}
