/*
 * Plays the attached AudioSource clip for its full length, stops it, waits ten seconds, then plays
 * it again, repeating indefinitely.
 */
using UnityEngine;

public class CatAudio : MonoBehaviour
{
    private AudioSource audioSource;
    private float time;//时间
    private bool timeBool;//播放间歇
    // Start is called before the first frame update
    void Start()
    {
        audioSource = transform.GetComponent<AudioSource>();
        // Because timeBool starts false, the first phase only counts down one clip length before
        // stopping, so the first play comes after clip length plus ten seconds.
        time = audioSource.clip.length;
    }

    // Update is called once per frame
    void Update()
    {
        if (timeBool)
        {
            if (time > 0)
            {
                time -= Time.deltaTime;
            }
            else
            {
                audioSource.Play();
                time = audioSource.clip.length;
                timeBool = false;
            }
        }
        else
        {
            if (time > 0)
            {
                time -= Time.deltaTime;
            }
            else
            {
                audioSource.Stop();
                time = 10;
                timeBool = true;
            }
        }

    }
}
