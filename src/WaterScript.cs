/*
 * Scrolls this object's normal map ('_BumpMap') each frame at WaveSpeedX and WaveSpeedY units per
 * second, and wraps each offset back to 0 once its magnitude reaches 1.
 */
using UnityEngine;

public class WaterScript : MonoBehaviour
{
    private Material water;
    private float offsetX, offsetY;

    public float WaveSpeedX;
    public float WaveSpeedY;

    private Vector2 offset;

    // Use this for initialization
    void Start()
    {
        // Renderer.material returns this object's own material instance, so other objects that
        // share the material don't scroll with it.
        water = GetComponent<MeshRenderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        offsetX = offsetX + WaveSpeedX * Time.deltaTime;
        offsetY = offsetY + WaveSpeedY * Time.deltaTime;
        // For example, a speed of 0.3 at 0.5 s frames reaches 1.05 after 3.5 s and restarts at 0,
        // not at 0.05.
        if (Mathf.Abs(offsetX) >= 1.0)
            offsetX = 0;
        if (Mathf.Abs(offsetY) >= 1.0)
            offsetY = 0;
        offset = new Vector2(offsetX, offsetY);
        water.SetTextureOffset("_BumpMap", offset);
    }//KRAJ FUNKCIJE

}
