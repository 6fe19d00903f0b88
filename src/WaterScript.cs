using UnityEngine;

public class WaterScript : MonoBehaviour
{
    private Material water;
    private float tempx, tempy;

    public float WaveSpeedX;
    public float WaveSpeedY;

    private Vector2 temp;

    // Use this for initialization
    void Start()
    {
        water = GetComponent<MeshRenderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        // Offsets grow by speed times frame time, so scroll rate is frame-rate independent.
        tempx = tempx + WaveSpeedX * Time.deltaTime;
        tempy = tempy + WaveSpeedY * Time.deltaTime;
        // Wraps offset back to 0 at magnitude 1, one full texture repeat, keeping the float small.
        if (Mathf.Abs(tempx) >= 1.0)
            tempx = 0;
        if (Mathf.Abs(tempy) >= 1.0)
            tempy = 0;
        temp = new Vector2(tempx, tempy);
        water.SetTextureOffset("_BumpMap", temp);
    }//KRAJ FUNKCIJE

}
