using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Этот класс используется в случае если результат не будет сгенерирован по пресетам, выполняет только подбор случайных позиций, но не может гарантировать решения
/// </summary>
public class MGTrunkRandomizer
{
    /// <summary>
    /// Indexed as [column, row], matching SnapPoint.column and SnapPoint.row.
    /// </summary>
    public int[,] grid; // Сетка, используется для проверки на пересечения и маркировки позиций по ячейкам, 0 - позиция в ячейке свободна, соответствующий id элемента, говорит о том, что ячейка занята

    public MGTrunkRandomizer()
    {
        CreateGrid(MGTrunk.Instance.width, MGTrunk.Instance.height);
    }

    /// <summary>
    /// Создает холст для отслеживания положений фигур
    /// </summary>
    private void CreateGrid(int gridColumns, int gridRows)
    {
        grid = new int[gridColumns, gridRows];
        for (int j = 0; j < gridColumns; j++)
        {
            for (int k = 0; k < gridRows; k++)
            {
                grid[j, k] = 0;
            }
        }
    }

    /// <summary>
    /// Нарисовать позиции элементов на сетке, для отслеживания пересечений
    /// </summary>
    /// <param name="hiddenElementSP">Положение в сетке</param>
    /// <param name="hiddenElementSize">Размер элемента</param>
    /// <param name="currentElements">Коллекция MGTrunkElement, содержит размеры элементов, их id, и их положение в сетке</param>
    public void CalculateMoves(MGTrunk.SnapPoint hiddenElementSP, Vector2 hiddenElementSize, List<MGTrunkElement> currentElements)
    {
        // Marks are only written, never cleared, so the grid holds every element passed in since
        // construction.
        foreach (MGTrunkElement element in currentElements)
        {
            Debug.Log(element.name + " " + element.elementWidthInCells + " " + element.elementHeightInCells + " " + element.currentSnapPoint.column + " " + element.currentSnapPoint.row);
            // Each element covers width by height cells from its snap point. In shared cells a
            // later element overwrites an earlier id, and an element reaching past the grid edge
            // throws IndexOutOfRangeException.
            for (int i = 0; i < element.elementWidthInCells; i++)
            {
                for (int j = 0; j < element.elementHeightInCells; j++)
                {
                    grid[element.currentSnapPoint.column + i, element.currentSnapPoint.row + j] = element.id;
                }
            }
        }
    }

    /// <summary>
    /// Показать сетку с расположением элементов. 0 - пустая ячейка, id - значит, что спрайт с таким id в этой ячейке
    /// </summary>
    public override string ToString()
    {
        string gridAsString = string.Empty;
        // Rows are printed top to bottom, one line each. Ids above 9 take several characters, so
        // the columns stop lining up.
        for (int i = 0; i < MGTrunk.Instance.height; i++)
        {
            for (int j = 0; j < MGTrunk.Instance.width; j++)
            {
                gridAsString += grid[j, i];
            }
            gridAsString += Environment.NewLine;
        }
        return gridAsString;
    }
}
