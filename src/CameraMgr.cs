/*
 * Holds the background and topmost camera references; Create and Delete do nothing.
 */
using UnityEngine;

namespace Phonics {
public sealed class CameraMgr : MonoBehaviour {

    public Camera bgCamera;
    public Camera topmostCamera;

    public void Create() {}

    public void Delete() {}
}
}
