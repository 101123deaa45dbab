using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// The play sound and record sound buttons of the word book: a Toggle whose isOn tells
    /// whether the sound is playing or recording.
    /// </summary>
    public class UIWordBookPlaySoundToggle : Toggle
    {
    }
}
