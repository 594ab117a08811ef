/*
 * Localizes the UI Text and/or TextMesh on its GameObject. It stores a text key and optional
 * format arguments, gets the string from LanguageManager and writes it to whichever of those
 * components exist. LanguageManager calls RefreshText when the language changes. OnEnable
 * re-applies the key, so an object that is enabled again shows the current language.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageText : MonoBehaviour
{
    private TextMesh textMesh;
    private Text text;
    public string textKey;
    public string[] formatArgs;

    /// <summary>
    /// Reset runs in the editor when the component is added or reset, and caches the sibling
    /// components.
    /// </summary>
    private void Reset()
    {
        text = GetComponent<Text>();
        textMesh = GetComponent<TextMesh>();
    }

    private void Awake()
    {
        textMesh = GetComponent<TextMesh>();
        text = GetComponent<Text>();
    }

    private void OnEnable()
    {
        SetTextKey(textKey);
    }

    private void OnDisable()
    {
    }

    public string GetContentText()
    {
        if (text != null)
        {
            return text.text;
        }

        if (textMesh != null)
        {
            return textMesh.text;
        }

        return string.Empty;
    }

    public void SetText(string str)
    {
        if (text != null)
        {
            text.text = str;
        }

        if (textMesh != null)
        {
            textMesh.text = str;
        }
    }

    /// <summary>
    /// The components are fetched here as well, so this works even if Awake has not yet cached
    /// them.
    /// </summary>
    public void SetTextKey(string key, params object[] args)
    {
        if (text == null)
        {
            text = GetComponent<Text>();
        }

        if (textMesh == null)
        {
            textMesh = GetComponent<TextMesh>();
        }

        textKey = key;

        // Arguments are converted to strings and kept. A call with no arguments leaves the earlier
        // formatArgs in place, and they then apply to the new key.
        if (args is {Length: > 0})
        {
            formatArgs = new string[args.Length];
            for (int i = 0; i < formatArgs.Length; i++)
            {
                formatArgs[i] = args[i].ToString();
            }
        }

        RefreshText();
    }

    public void SetColor(Color color)
    {
        if (text != null)
        {
            text.color = color;
        }

        if (textMesh != null)
        {
            textMesh.color = color;
        }
    }

    public void SetSize(int size)
    {
        if (text != null)
        {
            text.fontSize = size;
        }

        if (textMesh != null)
        {
            textMesh.fontSize = size;
        }
    }

    public void RefreshText()
    {
        if (string.IsNullOrEmpty(textKey))
        {
            return;
        }

        string info = LanguageManager.Instance.GetText(textKey);
        // Arguments fill the placeholders in the looked-up text: "{0} km" with formatArgs ["5"]
        // becomes "5 km".
        if (formatArgs is {Length: > 0})
        {
            info = string.Format(info, formatArgs);
        }

        if (text != null)
        {
            text.text = info;
        }

        if (textMesh != null)
        {
            textMesh.text = info;
        }
    }
}
