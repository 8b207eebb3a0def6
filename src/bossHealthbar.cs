/*
 * Drives a boss health bar. getTotalHealth sets the maximum and fills the bar, updateHealth stores
 * a clamped current value and flashes hurtColor, and Update eases the bar width and color back
 * each frame. getBossName types the title one letter at a time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI; 

public class bossHealthbar : MonoBehaviour
{
    public Image barImage;
    public Text bossTitle;
    public Color barColor;
    public Color hurtColor;

    public RectTransform bar;

    float totalHealth;
    float currentHealth;

    void Start ()
    {

	}
	

	void Update ()
    {
        barImage.color = Color.Lerp(barImage.color, barColor, 10.0f * Time.deltaTime);

        // Full health maps to a width of 180; e.g. 30 of 120 health targets 45, approached by 10
        // times deltaTime of the gap each frame.
        bar.sizeDelta = Vector2.Lerp(bar.sizeDelta, new Vector2((currentHealth / totalHealth) * 180, bar.sizeDelta.y), 10.0f * Time.deltaTime);

	}

    public void getTotalHealth(float amount)
    {
        amount = Mathf.Clamp(amount, 0.0f, Mathf.Infinity);
        totalHealth = amount;
        updateHealth(totalHealth);
    }

    public void getBossName(string name)
    {
        StartCoroutine(typeName(bossTitle,name));
    }

    public void updateHealth(float amount)
    {
        // The upper bound is totalHealth, so this stays at zero until getTotalHealth has run.
        amount = Mathf.Clamp(amount, 0.0f, totalHealth);
        currentHealth = amount;
        barImage.color = hurtColor;
    }

    IEnumerator typeName(Text txtCmp, string name)
    {
        string genName = string.Empty;

        foreach (char letter in name.ToCharArray())
        {
            genName += letter;
            if (txtCmp) { txtCmp.text = genName; }
            yield return new WaitForSeconds(0.02f);
        }
    }
}
