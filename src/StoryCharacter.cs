/*
 * Holds a character's name and its scale on the scene, set in the inspector.
 */
using UnityEngine;

public class StoryCharacter : MonoBehaviour 
{
	public string name;
	public Vector3 scaleOnScene;
}
