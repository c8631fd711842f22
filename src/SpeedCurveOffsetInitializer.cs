/*
 * Copies offset into the renderer material's _fwOffset value once, in Awake.
 */
using UnityEngine;

public class SpeedCurveOffsetInitializer : MonoBehaviour
{
	public Renderer shader;
	public int offset;
	
	void Awake() {
		shader.material.SetFloat("_fwOffset", offset);
	}
}
