/*
 * An empty component that runs in edit mode as well as in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Colorizer : MonoBehaviour
{
}
