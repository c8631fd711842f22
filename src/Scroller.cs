/*
 * Each frame feeds the material's _T float with the time, scaled by timeScale and offset by delay.
 */
using UnityEngine;

public class Scroller : MonoBehaviour {
	
	public float delay = 0.0f;
	
	private Material scrollMaterial;
	public float timeScale = 1.0f;
	public bool restrictToZeroOne = true;
	
	void Awake() {
		scrollMaterial = renderer.material;
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		float v = Time.time;
		
		v *= timeScale;
		v += delay;
		
		if(restrictToZeroOne)
		{
			// Keeps only the fractional part, e.g. 2.75 becomes 0.75.
			v -= (int) v;
		}
		
		scrollMaterial.SetFloat("_T", v);
	}
}
