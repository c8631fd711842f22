/*
 * Each frame snaps the object onto the game camera's position.
 */
using UnityEngine;

public class Skybox : MonoBehaviour
{
	void Update ()
	{
		transform.position = GameEngine.singleton.gameCamera.transform.position;
	}
}
