/*
 * Shows the latest Print calls on screen, each prefixed with the frame count right-aligned to
 * eight characters. Once printing stops, the oldest line scrolls out every ten seconds.
 */
using UnityEngine;
using TMPro;

public class DebugConsole : MonoBehaviour
{
	public TextMeshProUGUI console;

	const int LINES = 11;
	static string[] buffer = new string[LINES];
	static int head = 0;
	static int tail = 0;
	static bool update = false;

	public static void Print(string format, params object[] args)
	{
		string text = string.Format(format, args);
		string line = string.Format("{0, 8} | {1}\n", Time.frameCount, text);

		buffer[tail] = line;
		tail = (tail + 1) % LINES;
		// With 11 slots and tail == head meaning empty, the buffer holds at most 10 lines; the
		// 11th Print advances head and drops the oldest.
		if (tail == head)
			head = (head + 1) % LINES;

		update = true;
	}

	static float scrollTimer = 0;
	const float TIME = 10;

	void Update()
	{
		if (update)
		{
			console.text = string.Empty;
			for (int i = head; i != tail; i = (i + 1) % LINES)
				console.text += buffer[i];

			update = false;
			scrollTimer = TIME;
		}
		else
		{
			scrollTimer = Mathf.Max(scrollTimer - Time.deltaTime, 0);
			if (scrollTimer == 0)
			{
				if (head != tail)
				{
					head = (head + 1) % LINES;
					if (head != tail)  //This prevents setting scrollTimer twice when removing the last line.
						scrollTimer = TIME;

					update = true;
				}
			}
		}
	}
}
