using UnityEngine;

public class yoyo : MonoBehaviour {
    public Renderer rend;
    public Renderer thisrend;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Reading materials gives this renderer's own instance, so only rend's copy is recoloured
        // each frame.
        rend.materials[0].color = thisrend.materials[0].color;
    }
}
