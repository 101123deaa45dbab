/*
 * Empty UIBase subclass that adds no fields or methods of its own.
 */
using UnityEngine;

namespace Phonics
{
    public class UIWordBookBG : UIBase
    {
    }
}
