using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localized texts from Resources/strings.tsv: a header row of "id" and the language names, then
/// one row an id.
/// </summary>
public static class Strings
{
    public enum Languages
    {
        Undefined,
        English,
        German
    }

    public static event Action OnLanguageChange;

    private static Languages _currentLanguage;
    private static string[] _header;
    private static Dictionary<string, string[]> _rows;

    public static Languages CurrentLanguage
    {
        get { return _currentLanguage; }
        set
        {
            if (_currentLanguage == value) return;

            _currentLanguage = value;
            if (OnLanguageChange != null)
                OnLanguageChange();
        }
    }

    /// <summary>
    /// An id with no text in the current language is given back as it is.
    /// </summary>
    public static string GetCodeString(string id)
    {
        if (_rows == null) Load();

        string[] row;
        var column = Array.IndexOf(_header, _currentLanguage.ToString());
        if (column < 1 || !_rows.TryGetValue(id, out row) || column >= row.Length) return id;

        return row[column];
    }

    private static void Load()
    {
        var lines = Resources.Load<TextAsset>("strings").text.Split('\n');
        _header = lines[0].TrimEnd('\r').Split('\t');
        _rows = new Dictionary<string, string[]>();

        for (var i = 1; i < lines.Length; i++)
        {
            var cells = lines[i].TrimEnd('\r').Split('\t');
            if (cells[0].Length > 0)
                _rows[cells[0]] = cells;
        }
    }
}
