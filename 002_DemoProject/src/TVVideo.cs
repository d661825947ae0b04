/*
 * Plays the TV/LBS clip on this object's VideoPlayer. Once the clip is prepared, it turns the
 * RawImage white and shows the video texture on it, and it deactivates the object when the clip
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = UnityEngine.Object;

public class TVVideo: MonoBehaviour
{
    private RawImage rawImage;
    private VideoPlayer videoPlayer;

    void Start()
    {
        rawImage = GetComponent<RawImage>();
        videoPlayer = GetComponent<VideoPlayer>();
        videoPlayer.clip = (VideoClip)ResourcesHelper.Load("TV/LBS");
        videoPlayer.Play();
        videoPlayer.prepareCompleted += source =>
        {
            rawImage.color = Color.white;
            rawImage.texture = source.texture;
        };
        videoPlayer.loopPointReached += source =>
        {
            gameObject.SetActive(false);
        };
    }
}
