using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// World panel with no behavior of its own.
    /// </summary>
    public class UITitleWorld : UIBase
    {
    }
}
