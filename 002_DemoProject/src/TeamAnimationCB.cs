/*
 * Animator event target: ButtonEnabled sets the dialogbox animator's "state" integer to 0.
 */
using UnityEngine;

public class TeamAnimationCB : MonoBehaviour
{
    public Animator dialogbox;
    public void DialogBegin()
    {

    }

    public void ButtonEnabled()
    {
        dialogbox.SetInteger("state", 0);
    }
}
