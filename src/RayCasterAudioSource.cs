/*
 * Plays clips in a back-and-forth order. The index and direction are static, so every instance
 * shares the order: with 4 clips it runs 0,1,2,3,2,1,0,1,….
 */
using UnityEngine;

public class RayCasterAudioSource : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip[] audioClips;

    static int _index = 0;
    static int _direction = 1;

    void Start()
    {
    }

    public void Init(float randomizedValue)
    {
    }

    public void PlaySound()
    {
        audioSource.clip = audioClips[_index];
        _index += _direction;
        // Past the end, the index steps back to the second-to-last clip so the last clip is not
        // played twice in a row. Below zero, it goes to index 1.
        if(_index == audioClips.Length) {
            _index = audioClips.Length-2;
            _direction *= -1;
        }
        if(_index < 0) {
            _index = 1;
            _direction *= -1;
        }
        audioSource.Play();
    }

    void Update()
    {
    }
}
