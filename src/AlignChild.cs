/*
 * Stores one alignment value, Left by default; runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AlignChild : MonoBehaviour
{
    public EAlignDirection align = EAlignDirection.Left;
}
