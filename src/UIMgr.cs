/*
 * Abstract MonoBehaviour base whose subclasses must supply Create and Delete.
 */
using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// UI的基类
    /// </summary>
    public abstract class UIMgr : MonoBehaviour
    {
        public abstract void Create();

        public abstract void Delete();

    }
}
