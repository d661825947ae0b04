/*
 * A panel that hides itself when a story loads and tells its StoryWindow to finish when closed.
 */
using UnityEngine;
using DemoProject;

public class StoryList : MonoBehaviour
{
    public StoryWindow window;

    public bool IsActive { set { gameObject.SetActive(value); } }

	private void Start()
    {
    }

    public void LoadStory(string name)
    {
        IsActive = false;
    }

    public void Close()
    {
        window.Finish();
    }
}
