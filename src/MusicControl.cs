using UnityEngine;

/// <summary>
/// Sound effects, on the object "music": each play…Audio plays its clip.
/// </summary>
public class MusicControl : MonoBehaviour
{
    public AudioClip clickAudio;
    public AudioClip getRedPacketAudio;
    public AudioClip guideAudio;
    public AudioClip picturePuzzleItemAudio;
    public AudioClip picturePuzzleFinishAudio;
    public AudioClip turntableAudio;

    private void play(AudioClip clip)
    {
        GetComponent<AudioSource>().PlayOneShot(clip);
    }

    public void playClickAudio()
    {
        play(clickAudio);
    }

    public void playGetRedPacketAudio()
    {
        play(getRedPacketAudio);
    }

    public void playGuideAudio()
    {
        play(guideAudio);
    }

    public void playPicturePuzzleItemAudio()
    {
        play(picturePuzzleItemAudio);
    }

    public void playPicturePuzzleFinishAudio()
    {
        play(picturePuzzleFinishAudio);
    }

    public void playTurntableAudio()
    {
        play(turntableAudio);
    }
}
