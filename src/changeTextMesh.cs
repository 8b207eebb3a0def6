using UnityEngine;

/// <summary>
/// Shows lockedText at start and switches to unlockedText on callEvent, with array entries as
/// lines.
/// </summary>
public class changeTextMesh : MonoBehaviour
{
	public string[] lockedText;
	public string[] unlockedText;

	void Start()
	{
		setState(false);
	}

	void setState(bool state)
	{
		TextMesh targetText = GetComponent<TextMesh>();

		if (targetText)
		{
			// Locked state
			if (!state)
			{
				// Manage lines for array
				string newParsedText = string.Empty;

				for (int i = 0; i < lockedText.Length; i++)
				{
					// Lines are joined with newlines and no trailing newline; an empty array gives
					// empty text.
					if(i < lockedText.Length - 1)
					{
						newParsedText += lockedText[i] + "\n";
					}
					else
					{
						// Don't go to a new row on the end
						newParsedText += lockedText[i];
					}
				}

				// Set as text
				targetText.text = newParsedText;
			}
			else {
				// Manage lines for array
				string newParsedText = string.Empty;

				for (int i = 0; i < unlockedText.Length; i++)
				{
					if(i < unlockedText.Length - 1)
					{
						newParsedText += unlockedText[i] + "\n";
					}
					else
					{
						// Don't go to a new row on the end
						newParsedText += unlockedText[i];
					}
				}

				// Set as text
				targetText.text = newParsedText;
			}
		}
	}

	// Broadcast Message
	public void callEvent()
	{
		setState(true);
	}
}
