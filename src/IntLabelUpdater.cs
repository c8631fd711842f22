/*
 * Animates an integer label toward a target over a fixed smoothing time and appends a suffix.
 * Update must run each frame; SetValue jumps to a value at once.
 */
using UnityEngine;

public class IntLabelUpdater {

	SpriteText label;
	float updateSmoothTime;
	string trailerString;
	
	float currentValue;
	int currentTargetValue;
	float updateEndTime;
	float speed;
	
	public IntLabelUpdater(SpriteText label, int initValue, float updateSmoothTime, string trailerString) {
		this.label = label;
		this.updateSmoothTime = updateSmoothTime;
		this.trailerString = trailerString;
	
		SetValue(initValue);
	}

	public void Update(int targetValue) {
		if(currentTargetValue != targetValue)
		{
			// A changed target restarts the smoothing window; an unchanged target lets the current
			// window run out.
			updateEndTime = Time.time + updateSmoothTime;
			currentTargetValue = targetValue;
		}
		
		if(updateEndTime < Time.time) {
			Tools.SetLabelText(label, targetValue.ToString() + trailerString);		
			speed = 0;
		}
		else {
	        // The smooth time is the time left in the window, so it shrinks to zero and the value
	        // arrives by the end time.
	        currentValue = Mathf.SmoothDamp(currentValue, targetValue, ref speed, Mathf.Max(0, updateEndTime - Time.time));
	        Tools.SetLabelText(label, Mathf.RoundToInt(currentValue).ToString() + trailerString);
		}
	}
	
	public void SetValue(int val) {
		currentValue = val;
		currentTargetValue = val;
		updateEndTime = Time.time;
		speed = 0;
		Tools.SetLabelText(label, val.ToString() + trailerString);
	}
}
