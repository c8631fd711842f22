using UnityEngine;

/// <summary>
/// Measures frames per second from Time.deltaTime while the game is playing; GameEngine resets it
/// when a game starts and reports the figures when it ends.
/// </summary>
public class FrameRateAnalyser : MonoBehaviour
{
	public static FrameRateAnalyser singleton;
	
	private float minFPS;
	private float maxFPS;
	private float totalTime;
	private int frameCount;
	
	void Awake()
	{
		if(singleton != null)
		{
			Debug.LogError("There is already another FrameRateAnalyser");
		}
		singleton = this;
		Reset();
	}
	
	public void Reset()
	{
		minFPS = 0;
		maxFPS = 0;
		totalTime = 0;
		frameCount = 0;
	}
	
	void Update()
	{
		if(!GameEngine.singleton || !GameEngine.singleton.IsPlaying() || Time.deltaTime <= 0)
		{
			return;
		}
		
		float fps = 1 / Time.deltaTime;
		minFPS = frameCount == 0 ? fps : Mathf.Min(minFPS, fps);
		maxFPS = Mathf.Max(maxFPS, fps);
		totalTime += Time.deltaTime;
		frameCount++;
	}
	
	public int GetMinFPS()
	{
		return Mathf.RoundToInt(minFPS);
	}
	
	public int GetAverageFPS()
	{
		return totalTime == 0 ? 0 : Mathf.RoundToInt(frameCount / totalTime);
	}
	
	public int GetMaxFPS()
	{
		return Mathf.RoundToInt(maxFPS);
	}
}
