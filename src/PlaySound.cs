/*
 * Passes a sound name to SoundManager.PlaySound so a UI event can play a sound by name.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
    public void _PlaySound(string namesound) {
        SoundManager.PlaySound(namesound);
    }
}
