/*
 * An empty component that marks an object as the story camera.
 */
using UnityEngine;

public class StoryCamera : MonoBehaviour 
{
}
