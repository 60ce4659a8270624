// Replacement for NGUI 2.x's UIRoot (third-party): the root of an NGUI hierarchy. No screen scaling here.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
