/*
 * Plays background music with silent gaps between tracks. While nothing is playing, a countdown
 * runs in FixedUpdate; when it ends, a random track is taken out of the pool and played, and a new
 * gap is drawn between minMaxDelay.x and minMaxDelay.y. The first gap, drawn in Start, runs from
 * twice the minimum up to the maximum.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BGMController : MonoBehaviour
{
    public List<AudioClip> musicTracks;

    public AudioSource musicSource;

    public Vector2 minMaxDelay;
    public float timeTillPlay;

    public static BGMController current;

    private void Awake()
    {
        current = this;    
    }

    private void Start()
    {
        musicSource.volume = PlayerController.current.PD.musicVolume;

        timeTillPlay = UnityEngine.Random.Range(minMaxDelay.x * 2, minMaxDelay.y);
    }

    public void FixedUpdate()
    {
        if (!musicSource.isPlaying)
        {
            timeTillPlay -= Time.fixedDeltaTime;

            if (timeTillPlay <= 0)
            {
                if (musicSource.clip != null)
                {
                    // The finished clip goes back into the pool before the draw, so the pool holds
                    // every track except the one currently assigned.
                    musicTracks.Add(musicSource.clip);
                }
                
                var nextRandomTrack = UnityEngine.Random.Range(0, musicTracks.Count);

                musicSource.clip = musicTracks[nextRandomTrack];
                musicTracks.RemoveAt(nextRandomTrack);

                musicSource.Play();

                timeTillPlay = UnityEngine.Random.Range(minMaxDelay.x, minMaxDelay.y);
            }
        }
    }
}
