/*
 * Binds the dialog fields it inherits to the Next and Quick images, their buttons and the text
 * under DiologBox, with Next clickable and Quick not at the start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    /// <summary>
    /// s5对话
    /// </summary>
    public class S5Diolog : BaseDiolog
    {
        public S5Diolog(Transform transform)
        {
            next = transform.Find("DiologBox/Next").GetComponent<Image>();
            quick = transform.Find("DiologBox/Quick").GetComponent<Image>();
            dialogText = transform.Find("DiologBox/diolog/text").GetComponent<Text>();
            nextButton = next.GetComponent<Button>();
            quickButton = quick.GetComponent<Button>();
            IsQuickRaycastTarget = false;
            IsNextRaycastTarget = true;
        }
    }
}
