/*
 * Shows frame rate and memory figures from the AFPSCounter instance in two labels, visible while
 * the static Enable flag is true. Start configures the counters and resets Enable to false, so an
 * earlier value is overwritten.
 */
using CodeStage.AdvancedFPSCounter;
using UnityEngine;
using TMPro;

public class ShowFPS : MonoBehaviour
{
    public TextMeshProUGUI textFPS;
    public TextMeshProUGUI textMemory;

    public static bool Enable { get; set; }

    void Start()
    {
        AFPSCounter.Instance.memoryCounter.Precise = false;
        AFPSCounter.Instance.memoryCounter.Allocated = true;
        AFPSCounter.Instance.memoryCounter.MonoUsage = true;
        AFPSCounter.Instance.fpsCounter.UpdateInterval = 0.5f;
        Enable = false;
    }

    void Update()
    {
        // Both labels follow textFPS's visibility alone, and their text is rewritten every frame
        // whether shown or not.
        if (Enable && !textFPS.gameObject.activeInHierarchy)
        {
            textFPS.gameObject.SetActive(true);
            textMemory.gameObject.SetActive(true);
        }

        if (!Enable && textFPS.gameObject.activeInHierarchy)
        {
            textFPS.gameObject.SetActive(false);
            textMemory.gameObject.SetActive(false);
        }

        textFPS.text = string.Format("FPS: {0} AVG: {1}", AFPSCounter.Instance.fpsCounter.LastValue, AFPSCounter.Instance.fpsCounter.LastAverageValue);
        // The memory shown is allocated plus Mono usage, out of the total.
        textMemory.text = string.Format("MEM: {0}MB of {1}MB", AFPSCounter.Instance.memoryCounter.LastAllocatedValue + AFPSCounter.Instance.memoryCounter.LastMonoValue, AFPSCounter.Instance.memoryCounter.LastTotalValue);
    }
}
