using System.Text;
using UnityEngine;

/// <summary>
/// A one-line text field that takes typed text after a click. It keeps to maxLength (no limit when
/// negative), to letters and digits when basicAlphaNumeric, and takes nothing when readOnly.
/// TextChanged fires when typing changes the text, never when text is set in code.
/// </summary>
public class EvtTextField : EvtWidget
{
    #region Fields

    public string text = string.Empty;
    public bool basicAlphaNumeric;
    public bool readOnly;
    public int maxLength = -1;

    #endregion

    public event PropertyChangeEvent<string> TextChanged;

    public override void Draw()
    {
        string typed = GUI.TextField(position, text, maxLength, style ?? GUI.skin.textField);
        if (readOnly || typed == text)
        {
            return;
        }

        if (basicAlphaNumeric)
        {
            StringBuilder kept = new StringBuilder();
            foreach (char c in typed)
            {
                if (char.IsLetterOrDigit(c))
                {
                    kept.Append(c);
                }
            }
            typed = kept.ToString();
        }
        if (maxLength >= 0 && typed.Length > maxLength)
        {
            typed = typed.Substring(0, maxLength);
        }

        if (typed != text)
        {
            text = typed;
            if (TextChanged != null)
            {
                TextChanged(this, typed);
            }
        }
    }
}
