using UnityEngine;

/// <summary>The sound of a runway plane: its model's engine clip, looped, when sound is on.</summary>
public class PlaneAudio : MonoBehaviour
{
    public void init(int model)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>("AirplaneNew/Sound/" + g.gl.PlaneInfo[model].name);
        source.loop = true;
        source.volume = g.gl.SoundVolume;
        if (g.gl.SoundOn == 1)
        {
            source.Play();
        }
    }
}
