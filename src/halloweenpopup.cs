/*
 * Popup that only shows the given text in its message label.
 */
using UnityEngine;

public class halloweenpopup : mLayer
{
    [SerializeField]
    public UILabel message;
    public void setHalloweenpopup(string text)
    {
        message.text = text;
    }
}
