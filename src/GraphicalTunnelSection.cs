/*
 * One piece of the tunnel. Initialize places the section at its parent's origin, passes the bend,
 * twist and length values to each renderer's material for the shader to use, turns the speed-curve
 * indicator renderers on or off, and places scenery from SceneryPieceReserve at the anchor points
 * with the same roll and bend. Each frame, LateUpdate moves the mesh bounds to the ship.
 * SwitchOnLight and SwitchOffTrooperLights set the light position and colour on the section's
 * materials.
 */
using UnityEngine;
using System.Collections.Generic;

public class GraphicalTunnelSection : MonoBehaviour {
	
	//if the section is open (shape) we can transition back to a straight section
	public float minAngleToUp;
	public bool mustFaceUp;
	public bool isOpen;
	public int tunnelTypeId;
	public bool isBeginning;
	public bool followedByBeginning;
	public GraphicalTunnelSection[] followers;
	public float[] followersWeight;
	public int nbBlocks=1;
	public float maxAngleToUp=180;
	
	public Renderer[] graphicalObjects;
	public Renderer[] graphicalCurveIndicators;
	public MeshFilter[] meshes;
	public Transform[] anchorPoints;
	public GameObject[] environmentPrefabs;
	[HideInInspector]
	public List<GameObject> sceneryPieces = new List<GameObject>();
	
	
	public void Initialize(
		float rotationAngle, Vector3 rotationCenter,
		float rotationCenterDistance, float bendDirectionAngle,
		float twistOffsetStart, float twistOffsetEnd, bool hasSpeedCurve,
		bool fadeSCStart, bool fadeSCEnd, float intensity,
		Vector3 endRight, Vector3 endForward)
	{
		// The transform is left at identity; the bend and twist are passed to the materials as
		// values instead.
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		
		foreach(Renderer renderer in graphicalObjects)
		{ 
			if(renderer == null)
			{
				Debug.LogWarning("There is a null object in the graphicalObjects list of "+this);
				continue;
			}
			// The angles are in radians, as the conversion with 180/π further down shows. The roll
			// at each end is that end's twist offset minus the bend direction.
			renderer.material.SetFloat("_r1", -bendDirectionAngle + twistOffsetStart);
			renderer.material.SetFloat("_r2", -bendDirectionAngle + twistOffsetEnd);
			renderer.material.SetFloat("_rx", rotationAngle);
			renderer.material.SetFloat("_rc", rotationCenterDistance);
			// Inverse of the section's full length; for example, sectionLength 10 with 3 blocks
			// gives 1/30.
			renderer.material.SetFloat("_il", 1/Parameters.singleton.sectionLength/nbBlocks);
			// Black means no trooper light until SwitchOnLight is called.
			renderer.material.SetColor("_LightColor", Color.black);
		}
		
		
		foreach(Renderer renderer in graphicalCurveIndicators)
		{ 
			if(hasSpeedCurve)
			{
				renderer.material.SetFloat("_r1", twistOffsetStart);
				renderer.material.SetFloat("_r2", twistOffsetEnd);
				renderer.material.SetFloat("_rx", rotationAngle);
				renderer.material.SetFloat("_intensity", intensity);
				renderer.material.SetFloat("_rc", rotationCenterDistance);
				// 0 when that end of the speed curve fades, 1 otherwise.
				renderer.material.SetFloat("_start", fadeSCStart?0:1);
				renderer.material.SetFloat("_end", fadeSCEnd?0:1);
				renderer.material.SetFloat("_r", Parameters.singleton.speedCurveRadialPosition);
				renderer.material.SetFloat("_u", Parameters.singleton.speedCurveTresholdExtSmall/Parameters.singleton.speedCurveTresholdExtLarge);
				// Each is 2π minus threshold/180·2π; for example, a threshold of 45 gives 2π − π/2
				// = 3π/2.
				renderer.material.SetFloat("_u2", Mathf.PI*2f - Parameters.singleton.speedCurveTresholdExtLarge / 180f * Mathf.PI * 2f);
				renderer.material.SetFloat("_u3", Mathf.PI*2f - Parameters.singleton.speedCurveTresholdIntLarge / 180f * Mathf.PI * 2f);
				renderer.enabled = true;
			}
			else
			{
				renderer.enabled = false;
			}
		}
		
		// A size mismatch only logs a warning; the loop uses the shorter of the two arrays.
		if(anchorPoints.Length != environmentPrefabs.Length)
		{
			Debug.LogWarning("The number of anchor points and scenery items don't match for "+name);
		}
		
		for(int i = 0; i < Mathf.Min(anchorPoints.Length, environmentPrefabs.Length); i++)
		{
			GameObject sceneryPiece = SceneryPieceReserve.singleton.GetSceneryPiece(environmentPrefabs[i]);
			sceneryPieces.Add(sceneryPiece);
			sceneryPiece.transform.parent = transform;
			sceneryPiece.transform.localPosition = new Vector3(anchorPoints[i].localPosition.x, anchorPoints[i].localPosition.y, 0f);
			
			// The anchor's fraction along the whole section, used to blend the roll between the
			// two ends. For example, halfway along with twists 0 and 1 and bend 0, the roll is 0.5
			// rad.
			float factor = anchorPoints[i].localPosition.z / (nbBlocks*Parameters.singleton.sectionLength);
			float finalAngleRoll = twistOffsetStart * (1 - factor) + twistOffsetEnd * factor - bendDirectionAngle;
			sceneryPiece.transform.RotateAround(transform.position, transform.forward, finalAngleRoll * 180 / Mathf.PI);
    
    		// Measured in single sectionLength units rather than the full multi-block length. For
    		// example, a rotationAngle of 0.1 rad at two section lengths turns the piece 0.2 rad
    		// around rotationCenter.
    		float relativeDistance = anchorPoints[i].localPosition.z / Parameters.singleton.sectionLength;
    		sceneryPiece.transform.RotateAround(rotationCenter, transform.up, rotationAngle * 180 / Mathf.PI * relativeDistance);
    
    		// The forward direction is blended toward endForward. Crossing up with it, then the
    		// result with up, gives its horizontal part, so LookAt keeps the piece upright.
    		Vector3 forward = transform.forward * (1 - factor) + endForward * factor;
    		Vector3 right = Vector3.Cross(Vector3.up, forward);
    		sceneryPiece.transform.LookAt(sceneryPiece.transform.position + Vector3.Cross(right, Vector3.up), Vector3.up);
		}
	}
	
	void LateUpdate () {
		// The bounds become a 1000-unit cube centred on the ship in section space, so they follow
		// the player whatever the shader does to the vertices.
		Vector3 shipTransformed = transform.InverseTransformPoint(MainShip.singleton.actualShip.position);
		float size = 1000;
		foreach(MeshFilter meshFilter in meshes)
		{
			Bounds bounds = new Bounds(shipTransformed, Vector3.one*size);
			meshFilter.mesh.bounds = bounds;
		}
	}
	
	public void SwitchOnLight(Vector3 position, Color color)
	{
		foreach(Renderer renderer in graphicalObjects)
		{
			Vector4 lightRelPos = (position - transform.position);
			// The light offset is converted to section-local space before it is handed to the
			// shader.
			renderer.material.SetVector("_LightRelPos", transform.InverseTransformDirection(lightRelPos));
			renderer.material.SetColor("_LightColor", color);
		}
	}
	
	public void SwitchOffTrooperLights()
	{
		foreach(Renderer renderer in graphicalObjects)
		{
			renderer.material.SetColor("_LightColor", Color.black);
		}
	}
}
