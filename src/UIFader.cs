using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// UIFader.
    /// </summary>
    public class UIFader : UIBase
    {
    }
}
