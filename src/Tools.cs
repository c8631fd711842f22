using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

public class Tools
{
	// -----------------------------------------------------------------------
	// ID generator
	// -----------------------------------------------------------------------

	private static int idCounter = 1;

	/// <summary>
	/// Generates a new id, that has never been returned by this function before
	/// </summary>
	public static int NewId()
	{
		// Not thread-safe, and it would wrap to negative after int.MaxValue calls.
		return idCounter++;
	}


	// ----------------------------------------------------------------------------------------------
	// Angle manipulations
	// ----------------------------------------------------------------------------------------------

	/// <summary>
	/// Computes the left-handed rotation needed to turn the arrow starting from angle1 towards angle2.
	/// angle2 will be between -179°(clockwise) and 180° (trigonometric sense)
	/// If angle1 is 0° and angle2 is between -179° and 180°, the function will return exactly angle2.
	/// Angles are arbitrary.
	/// </summary>
	/// <returns>An angle between -179° and 180°, in degrees.</returns>
	public static float GetAngleDistance(float angle1, float angle2)
	{
		return ClampAngle180(angle2 - angle1);
	}

	/// <summary>
	/// Computes the absolute value of a left-handed angle.
	/// angle1 and angle2 are arbitrary in the trigonometric sense, and abs(angle2-angle1) is between 0° and 179°.
	/// </summary>
	/// <returns>An angle between 0° and 180°, in degrees.</returns>
	public static float GetAngleDistanceAbs(float angle1, float angle2)
	{
		return Mathf.Abs(ClampAngle180(angle2 - angle1));
	}

	/// <summary>
	/// Brings an arbitrary angle degree value to a angular degree value
	/// between 0.0f to 360.0f degrees
	/// </summary>
	public static float ClampAngle360(float angle)
	{
		// For negative input the result is 360 when the angle is an exact multiple of 360: -360
		// gives 360, not 0. For example, -30 gives 330.
		if (angle < 0)
			return 360f - (-angle % 360f);
		else if (angle >= 360f)
			return angle % 360;
		else
			return angle;

	}

	/// <summary>
	/// Brings an arbitrary angle degree value to a angular degree value
	/// between -180.0f to 180.0f degrees
	/// </summary>
	public static float ClampAngle180(float angle)
	{
		angle = ClampAngle360(angle);
		// 180 stays 180 and -180 comes back as 180, so the range is (-180, 180].
		if (angle > 180f)
			angle -= 360;
		return angle;
	}

	/// <summary>
	/// Brings an arbitrary angle radian value to a angular radian value
	/// between 0.0f to 2*PI
	/// </summary>
	public static float ClampAngle2Pi(float angle)
	{
		// As in ClampAngle360, exact negative multiples of 2π come back as 2π instead of 0.
		if (angle < 0)
			return Mathf.PI * 2.0f - (-angle % (Mathf.PI * 2.0f));
		else if (angle >= Mathf.PI * 2.0f)
			return angle % (Mathf.PI * 2.0f);
		else
			return angle;
	}

	/// <summary>
	/// Brings an arbitrary angle radian value to a angular radian value
	/// between -PI to PI
	/// </summary>
	public static float ClampAnglePi(float angle)
	{
		angle = ClampAngle2Pi(angle);
		if (angle > Mathf.PI)
			angle -= Mathf.PI * 2.0f;
		return angle;
	}

	/// <summary>
	/// Convert a 4x4 transformation matrix to a quaternion without non-uniform scale. The scale variable must be set at 1.
	/// </summary>
	public static Quaternion QuaternionFromMatrix(Matrix4x4 m)
	{
		// returns the rotation part of the transformation matrix as a quaternion without non-uniform scale.
		Quaternion q = new Quaternion();
		// Each component comes from the matrix diagonal; Max(0, ...) keeps rounding error from
		// making a negative square root. Scale must be 1 or the magnitudes are wrong.
		q.w = Mathf.Sqrt(Mathf.Max(0, 1 + m[0, 0] + m[1, 1] + m[2, 2])) / 2; 
		q.x = Mathf.Sqrt(Mathf.Max(0, 1 + m[0, 0] - m[1, 1] - m[2, 2])) / 2; 
		q.y = Mathf.Sqrt(Mathf.Max(0, 1 - m[0, 0] + m[1, 1] - m[2, 2])) / 2; 
		q.z = Mathf.Sqrt(Mathf.Max(0, 1 - m[0, 0] - m[1, 1] + m[2, 2])) / 2; 
		// Only the signs are recovered here, from the off-diagonal differences; w is kept
		// positive.
		q.x *= Mathf.Sign(q.x * (m[2, 1] - m[1, 2]));
		q.y *= Mathf.Sign(q.y * (m[0, 2] - m[2, 0]));
		q.z *= Mathf.Sign(q.z * (m[1, 0] - m[0, 1]));
		return q;
	}

	/// <summary>
	/// Extracts the translation part of the transformation matrix.
	/// </summary>
	public static Vector3 TranslationFromMatrix(Matrix4x4 m)
	{
		// The w component of the column is dropped by the implicit Vector4 to Vector3 conversion.
		return m.GetColumn(3);
	}

	/// <summary>
	/// Computes the square of a float value.
	/// </summary>
	public static float Sqr(float val)
	{
		return val * val;
	}

	/// <summary>
	/// Returns Sqrt(|val|) * Sign(val)
	/// </summary>
	public static float SqrtSign(float val)
	{
		return Mathf.Sqrt(Mathf.Abs(val)) * Mathf.Sign(val);
	}

	/// <summary>
	/// Sets the text of a SpriteText if it has changed
	/// </summary>
	/// <param name="label"></param>
	/// <param name="text"></param>
	public static void SetLabelText(SpriteText label, string text)
	{
		// The comparison avoids setting Text again, so the label is not rebuilt when nothing has
		// changed.
		if (label.Text != text)
			label.Text = text;
	}

	/// <summary>
	/// Converts its argument into a string formatted for distance display: foo.bar km.
	/// This method is much faster than using formated numbers with .ToString().
	/// </summary>
	public static string ConvertToKm(int meters)
	{
		// Padding with zeroes keeps three digits after the point: 45 gives "0.045 km" and 12345
		// gives "12.345 km". Negative meters produce garbled text.
		string s = "000" + meters;
		return meters / 1000 + "." + s.Substring(s.Length - 3) + " km";
	}

	public static string ConvertOneDecimal(float val)
	{
		// The decimal is truncated, not rounded: 2.97 gives "2.9". Values between -1 and 0 show a
		// "-" with a leading zero, for example "-0.5".
		if (val >= 0)
			return Mathf.FloorToInt(val) + "." + ((int)(val * 10) % 10);
		else
			return "-" + Mathf.FloorToInt(Mathf.Abs(val)) + "." + ((int) (Mathf.Abs(val) * 10) % 10);
	}

	/// <summary>
	/// Delegate called by FadeAlphaHierarchy.
	/// </summary>
	private static void DisableDeleg(EZAnimation anim)
	{
		// Deactivates the faded object at the end of a fade-out; Data holds its GameObject.
		GameObject goTemp = (anim.Data as GameObject);
		if (goTemp)		
		{
			goTemp.active = false;
		}
	}

	/// <summary>
	/// Makes fade in / fade out the texts and images in the hierarchy considering the settings at argument.
	/// </summary>
	public static void FadeAlphaHierarchy(GameObject[] itemList, float duration, float[] itemDelay, float delayMultiplier, bool fadeIn)
	{
        
		// itemDelay is indexed in step with itemList, so it must be at least as long.
		for (int i = 0 ; i < itemList.Length ; i++)
		{
			GameObject item = itemList[i];
			if (item)
			{
				// types of items we handle
				SpriteRoot[] spriteList = item.GetComponentsInChildren<SpriteRoot>();
				SpriteText[] textList = item.GetComponentsInChildren<SpriteText>();

				// animStart and animEnd are inverted (fadeIn = false)
				Color animStart = (fadeIn) ? new Color(0f, 0f, 0f, 0f) : new Color(0f, 0f, 0f, 1f);
				Color animEnd = (fadeIn) ? new Color(0f, 0f, 0f, 1f) : new Color(0f, 0f, 0f, 0f);

				// for all sprites of the current item
				FadeSpriteAlpha anim = null;
				foreach (SpriteRoot spriteData in spriteList)
				{
					// Alpha is set to zero before a fade-in starts; a fade-out leaves the item as it
					// is until its delay is over.
					if (fadeIn)
					{
						spriteData.SetColor(new Color(spriteData.color.r, spriteData.color.g, spriteData.color.b, 0));
						FadeSpriteAlpha.Do(spriteData, EZAnimation.ANIM_MODE.FromToValue, animStart, animEnd, EZAnimation.elasticIn, duration, itemDelay[i] * delayMultiplier,
													   null, null);
					}

					else
					{
						// Only fade-outs get the end delegate; anim and textAnim keep only the
						// last animation made.
						anim = FadeSpriteAlpha.Do(spriteData, EZAnimation.ANIM_MODE.FromToValue, animStart, animEnd, EZAnimation.elasticOut, duration, itemDelay[i] * delayMultiplier,
													   null, DisableDeleg);

						anim.Data = spriteData.gameObject;

					}

				}

				// for all texts of the current item
				FadeTextAlpha textAnim = null;
				foreach (SpriteText textData in textList)
				{
					if (fadeIn)
					{
						textData.SetColor(new Color(textData.color.r, textData.color.g, textData.color.b, 0));
						FadeTextAlpha.Do(textData, EZAnimation.ANIM_MODE.FromToValue, animStart, animEnd, EZAnimation.elasticIn, duration, itemDelay[i] * delayMultiplier,
													    null, null);
					}

					else
					{
						textAnim = FadeTextAlpha.Do(textData, EZAnimation.ANIM_MODE.FromToValue, animStart, animEnd, EZAnimation.elasticOut, duration, itemDelay[i] * delayMultiplier,
													    null, DisableDeleg);

						textAnim.Data = textData.gameObject;
					}
				}
				


			}
		}

	}

	/// <summary>
	/// Check if all the public variables in a script are linked.
	/// Only works for fields at the moment.
	/// Use this function to debug if a bundle isn't working from the same scene as from Unity.
	/// It would be dangerous to use this method in release, because it doesn't work on iPhone and
	/// uses reflection, thus it may cause inappropriate code to be generated by AOT.
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="onlyIfSingleton"></param>
	/// <param name="skipList"></param>
	public static void CheckLinkVariables(UnityEngine.Object obj, bool onlyIfSingleton, Dictionary<UnityEngine.Object, String> skipList)
	{
        // Works only in the editor; on other platforms this method does nothing.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            Type t = obj.GetType();
            bool scriptSuitable = !onlyIfSingleton;
            if (onlyIfSingleton)
            {
                foreach (FieldInfo fi in t.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance))
                    if (fi.Name == "singleton")
                    {
                        scriptSuitable = true;
                        break;
                    }
            }

            if (scriptSuitable)
            {
                foreach (FieldInfo fi in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
					// fields that we want to skip are different for each object that share the same type
					if (skipList.ContainsKey(obj) && skipList[obj] == fi.Name)
					{
						continue;
					}
                    // The type checks only run for field types that expose a public gameObject
                    // property, which marks them as Unity components or GameObjects.
                    foreach (PropertyInfo pi in fi.FieldType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    {
                        if (pi.Name == "gameObject")
                        {
                            // Checking the value
                            if (fi.FieldType.IsSubclassOf(typeof(MonoBehaviour)))
                            {
                                // The cast and the implicit bool test use Unity's null check, so
                                // destroyed objects also count as unassigned.
                                if (!((MonoBehaviour)fi.GetValue(obj)))
                                    Debug.LogWarning("Field \"" + fi.Name + "\" of " + obj + " is not assigned");
                            }
                            else if (fi.FieldType == typeof(Renderer))
                            {
                                if (!((Renderer)fi.GetValue(obj)))
                                    Debug.LogWarning("Field \"" + fi.Name + "\" of " + obj + " is not assigned");
                            }
                            else if (fi.FieldType == typeof(GameObject))
                            {
                                if (!((GameObject)fi.GetValue(obj)))
                                    Debug.LogWarning("Field \"" + fi.Name + "\" of " + obj + " is not assigned");
                            }
                            else if (fi.FieldType == typeof(Transform))
                            {
                                if (!((Transform)fi.GetValue(obj)))
                                    Debug.LogWarning("Field \"" + fi.Name + "\" of " + obj + " is not assigned");
                            }
                            else if (fi.FieldType == typeof(Camera))
                            {
                                if (!((Camera)fi.GetValue(obj)))
                                    Debug.LogWarning("Field \"" + fi.Name + "\" of " + obj + " is not assigned");
                            }
                            else if (fi.FieldType == typeof(Animation))
                            {
                                if (!((Animation)fi.GetValue(obj)))
                                    Debug.LogWarning("Field \"" + fi.Name + "\" of " + obj + " is not assigned");
                            }
                            else if (fi.FieldType == typeof(ParticleSystem))
                            {
                                if (!((ParticleSystem)fi.GetValue(obj)))
                                    Debug.LogWarning("Field \"" + fi.Name + "\" of " + obj + " is not assigned");
                            }
                            else if (fi.FieldType == typeof(AudioListener))
                            {
                                if (!((AudioListener)fi.GetValue(obj)))
                                    Debug.LogWarning("Field \"" + fi.Name + "\" of " + obj + " is not assigned");
                            }
                            else
                            {
                                Debug.LogWarning("Fields of type " + fi.FieldType + " are not checked");
                            }

                        }
                    }
                }
            }
        }
	}
}
