/*
 * Keeps a TextMeshProUGUI label showing the localized string for stringID. It refreshes the label
 * when enabled, when Strings raises its language-change event, and whenever the per-frame check
 * sees the current language differ from the cached one.
 */
using UnityEngine;
using TMPro;

public class AutoLocalize : MonoBehaviour
{
    public string stringID;

    private Strings.Languages language;
    private TextMeshProUGUI text;

    void Awake()
    {
        language = Strings.CurrentLanguage;

        text = GetComponent<TextMeshProUGUI>();
        if (text == null)
        {
            Debug.LogError("[Auto Localize] Text component not found. Object: " + name);
            // Without a text component the script switches itself off before subscribing, so
            // neither the event nor Update can reach the null reference.
            this.enabled = false;
            return;
        }

        stringID = stringID.Trim();

        Strings.OnLanguageChange += UpdateLocalization;
    }

    void OnEnable()
    {
        if (Strings.CurrentLanguage != Strings.Languages.Undefined)
        {
            UpdateLocalization();
        }
    }

    private void OnDestroy()
    {
        Strings.OnLanguageChange -= UpdateLocalization;
    }

    void UpdateLocalization()
    {
        text.text = Strings.GetCodeString(stringID);
    }

    void Update()
    {
        if (language != Strings.CurrentLanguage)
        {
            UpdateLocalization();
            language = Strings.CurrentLanguage;
        }
    }
}
