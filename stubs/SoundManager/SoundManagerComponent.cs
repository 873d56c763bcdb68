// Stand-in for the SoundManager audio asset's scene component (not the real asset): plays through
// the static SoundManager, which only logs.
using UnityEngine;

public class SoundManagerComponent : MonoBehaviour
{
    public void PlaySound(string name)
    {
        SoundManager.PlaySound(name);
    }
}
