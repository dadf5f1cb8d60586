/*
 * The volume and pitch for one sound play; both default to 1.
 */
using UnityEngine;

public class SoundPlaySettings
{
    public float volume = 1;
    public float pitch = 1;
}
