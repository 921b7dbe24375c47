/*
 * Drives the player's belt of action buttons as a scene singleton. Start maps each BeltElement
 * enum name to a same-named object under the elements roots, storing its Button, an optional child
 * "clickBtn" Button and an optional "outline" Image used as a glow. While enabled,
 * CheckElementAvailability runs every 0.2 s and sets each button's interactable state from game
 * conditions. Reward messages can flip the ticket and report-car flags and force an immediate
 * recheck. Setting IsActive to false greys out every button and glow, and the check and glow
 * methods do nothing until it is true again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Belt : MonoBehaviour
{
    private static Belt _instance;
    public enum BeltElement
    {
        Handcuffs,
        Radio,
        Revolver,
        Watch,
        Tickets,
        Notebook,
        ReportPerson,
        ReportCar,
        CallTowing
    }

    public Button revolver;
    public Button ticket;

    public GameObject mobileRadioMenu;
    public GameObject closeRadioMenu;

    public GameObject[] elements;
    public GameObject[] elementsMobile;
    /// <summary>
    /// Each entry has two slots: [0] is the element's own Button and [1] is the Button on its
    /// "clickBtn" child. Either can be null, so every use checks both.
    /// </summary>
    private Dictionary<BeltElement, Button[]> buttons = new Dictionary<BeltElement, Button[]>();
    private Dictionary<BeltElement, Image> outlines = new Dictionary<BeltElement, Image>();
    private bool isActive;
    private bool isReportCarBtnEnabled;
    public bool isTicketVisible;

    public static Belt Instance
    {
        get { return _instance; }
        private set
        {
            // A second instance logs an error but still replaces the stored one, so Instance
            // points at the most recently awakened Belt.
            if (_instance != null)
            {
                Debug.LogError("[Belt] Singleton already set");
            }
            _instance = value;
        }
    }

    public bool IsActive
    {
        get { return isActive; }
        set
        {
            // Only the true-to-false change disables things. Setting true just stores the value,
            // and buttons come back at the next CheckElementAvailability tick.
            if (!value && isActive)
            {
                DisableGlowInAllElements();
                foreach (var button in buttons.Values)
                {
                    if (button[0] != null) button[0].interactable = false;
                    if (button[1] != null) button[1].interactable = false;
                }
            }
            isActive = value;
        }
    }

    void Awake()
    {
        Instance = this;
        IsActive = true;
        isTicketVisible = true;

        Globals.RewardsHandlers += HandleBeltRewards;
    }

    private void OnDestroy()
    {
        Globals.RewardsHandlers -= HandleBeltRewards;
    }

    void HandleBeltRewards(List<string> arguments)
    {
        // Each argument is handled in turn and unmatched strings are ignored. Every matched one
        // rechecks availability at once rather than waiting for the next 0.2 s tick.
        for (int i = 0; i < arguments.Count; i++)
        {
            switch (arguments[i])
            {
                case "enable:tickets":
                    Debug.Log("[Belt] Tickets enabled");
                    isTicketVisible = true;
                    CheckElementAvailability();
                    break;
                case "disable:tickets":
                    Debug.Log("[Belt] Tickets disabled");
                    isTicketVisible = false;
                    CheckElementAvailability();
                    break;
                case "enable:reportperson":
                    Debug.Log("[Belt] Report person button enabled");
                    CheckElementAvailability();
                    break;
                case "disable:reportperson":
                    Debug.Log("[Belt] Report person button disabled");
                    CheckElementAvailability();
                    break;
                case "enable:reportcar":
                    Debug.Log("[Belt] Report car button enabled");
                    isReportCarBtnEnabled = true;
                    CheckElementAvailability();
                    break;
                case "disable:reportcar":
                    Debug.Log("[Belt] Report car button disabled");
                    isReportCarBtnEnabled = false;
                    CheckElementAvailability();
                    break;
            }
        }
    }

    void Start()
    {
        var elementsDict = new Dictionary<string, Transform>();

        foreach (GameObject element in elements)
        {
            string name = element.ToString();
            elementsDict[name] = element.transform;
            // Passing true includes inactive children, and the result contains the element's own
            // transform. That lets the element and all its descendants be looked up by their plain
            // names; when names repeat, the later one wins.
            var transforms = element.GetComponentsInChildren<Transform>(true);
            foreach (var t in transforms)
            {
                elementsDict[t.name] = t;
            }
        }

        foreach (BeltElement type in System.Enum.GetValues(typeof(BeltElement)))
        {
            string name = type.ToString();

            // A name with no match logs an error, pauses the editor through Debug.Break and is
            // left out of buttons and outlines, so SetElementActive and SetGlow later ignore it.
            if (!elementsDict.ContainsKey(name))
            {
                Debug.LogErrorFormat("[Belt] Belt element not found: {0}", name);
                Debug.Break();
                continue;
            }

            buttons[type] = new Button[2];
            buttons[type][0] = elementsDict[name].GetComponent<Button>();
            var clickBtn = elementsDict[name].Find("clickBtn");
            if (clickBtn != null) buttons[type][1] = clickBtn.GetComponent<Button>();

            if (buttons[type][0] != null) buttons[type][0].interactable = false;
            if (buttons[type][1] != null) buttons[type][1].interactable = false;

            var outline = elementsDict[name].Find("outline");
            if (outline != null)
            {
                outlines[type] = outline.GetComponent<Image>();
                outlines[type].enabled = false;
            }
        }


        Debug.Log("[Belt] Belt elements scanned");
        isTicketVisible = true;
        CloseMobileRadioMenu();
    }

    void OnEnable()
    {
        DisableGlowInAllElements();
        // The first check comes one second after enabling, then every 0.2 s. The method is named
        // by a string, so renaming CheckElementAvailability means changing this string and the
        // CancelInvoke one.
        InvokeRepeating("CheckElementAvailability", 1f, 0.2f);
    }

    void OnDisable()
    {
        CancelInvoke("CheckElementAvailability");
        // Stopping coroutines can cut a blink short, and the next call clears any glow it left on.
        StopAllCoroutines();
        DisableGlowInAllElements();
    }

    public void SetElementActive(BeltElement element, bool value)
    {
        if (buttons.ContainsKey(element))
        {
            if (buttons[element][0] != null) buttons[element][0].interactable = value;
            if (buttons[element][1] != null) buttons[element][1].interactable = value;
        }
    }

    public void DisableGlowInAllElements()
    {
        foreach (var outline in outlines.Values)
        {
            outline.enabled = false;
        }
    }

    public void ShowMobileRadioMenu()
    {
        mobileRadioMenu.SetActive(true);
        closeRadioMenu.SetActive(true);
    }

    public void CloseMobileRadioMenu()
    {
        mobileRadioMenu.SetActive(false);
        closeRadioMenu.SetActive(false);
    }

    public void SetGlow(BeltElement element, bool value)
    {
        if (!isActive) return;

        if (outlines.ContainsKey(element))
        {
            outlines[element].enabled = value;
        }
    }

    public void Blink(BeltElement element)
    {
        // StartCoroutine cannot run on an inactive GameObject, so blinks requested while the belt
        // is hidden are dropped.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(BlinkCoroutine(element));
        }
    }

    /// <summary>
    /// The glow lasts 0.15 s of scaled time, and SetGlow ignores both calls while IsActive is
    /// false.
    /// </summary>
    IEnumerator BlinkCoroutine(BeltElement element)
    {
        SetGlow(element, true);
        yield return new WaitForSeconds(0.15f);
        SetGlow(element, false);
    }

    public void CheckElementAvailability()
    {
        if (!isActive) return;
        // While the player character is busy or the game is paused, every button is greyed out
        // regardless of its own rule.
        if (!Game.Instance.PC.NotBusy || Game.IsPaused)
        {
            foreach (var button in buttons.Values)
            {
                if (button[0] != null) button[0].interactable = false;
                if (button[1] != null) button[1].interactable = false;
            }
        }
        else
        {
            // Only elements found in Start are visited. Radio and Watch fall to the default case
            // and are always enabled here.
            foreach (BeltElement type in buttons.Keys)
            {
                switch (type)
                {
                    case BeltElement.Handcuffs:
                        SetElementActive(BeltElement.Handcuffs, Game.Instance.storyManager.activeArrestableList.Count > 0);
                        break;
                    case BeltElement.CallTowing:
                        // Towing needs a visible car that has a ticket. Like the two report
                        // buttons, it is off when the player's state on arrival is Talk.
                        SetElementActive(BeltElement.CallTowing, Game.Instance.trafficManager.CheckVisibleCarsWithTickets() && Game.Instance.PC.stateWhenReached != PlayerState.Talk);

                        break;
                    case BeltElement.ReportCar:
                        SetElementActive(BeltElement.ReportCar, isReportCarBtnEnabled && Game.Instance.PC.stateWhenReached != PlayerState.Talk);
                        break;
                    case BeltElement.ReportPerson:
                        SetElementActive(BeltElement.ReportPerson, WantedNPC.CanBeReported() && Game.Instance.PC.stateWhenReached != PlayerState.Talk);
                        break;
                    case BeltElement.Revolver:
                        SetElementActive(BeltElement.Revolver, Robbery.IsActive);
                        break;
                    case BeltElement.Notebook:
                        SetElementActive(BeltElement.Notebook, true);
                        break;
                    case BeltElement.Tickets:
                        SetElementActive(BeltElement.Tickets, isTicketVisible);
                        // Besides interactability, the ticket button's GameObject is shown or
                        // hidden with isTicketVisible.
                        ticket.gameObject.SetActive(isTicketVisible);
                        break;
                    default:
                        SetElementActive(type, true);
                        break;
                }
            }
        }
    }
}
