using UnityEngine;
using System;

public class VirtualTunnelSection : MonoBehaviour {

	[HideInInspector]public float sectionDistance;	// distance at start, but distance is a good quick location for tests
	[HideInInspector]public int tunnelTypeId;
	[HideInInspector]public bool noGraphicalSection;
	public bool mustFaceUp;		// boulder must have up rock always up !
	public bool isOpen;			// allow tunnel graphical section transition
	public bool isBeginning;
	public bool followedByBeginning;
	public GraphicalTunnelSection[] followers;		// FOLLOWING tubes (end of curent is start of following)
	public float[] followersWeight;

	// only valid if not noGraphicalSection
	[HideInInspector]public Quaternion rotation; // if this is a DummyTunnelSection render, this is the position of the ship during the movement
	[HideInInspector]public float rotationAngle;
	[HideInInspector]public Vector3 rotationCenter;
	[HideInInspector]public float rotationCenterDistance;
	[HideInInspector]public float bendDirectionAngle;
	[HideInInspector]public float twistOffsetStart;
	[HideInInspector]public float twistOffsetEnd;
	[HideInInspector]public float angleToUpStart;
	[HideInInspector]public float angleToUpEnd;
	[HideInInspector]public Vector3 endForward;
	[HideInInspector]public Vector3 endRight;
	[HideInInspector]public GraphicalTunnelSection graphicalTunnelSection;			// set when getting there
	[HideInInspector]public VirtualTunnelSection previousSection;
	[HideInInspector]public VirtualTunnelSection nextSection;						// set when VTS created

	
	public void Initialize(float distance, Vector3 position, Quaternion rotation, float rotationCenterDistance, float rotationAngle, float bendDirectionAngle, float twistOffset, float angleToUpStart, float angleToUpEnd, Vector3 endForward, Vector3 endRight) {
		
		graphicalTunnelSection = null;
		gameObject.active = true;
		sectionDistance = distance;

		twistOffsetStart = twistOffset;
		twistOffsetEnd = twistOffset;
		this.rotationAngle = rotationAngle;
		this.bendDirectionAngle = bendDirectionAngle;
		this.rotationCenterDistance = rotationCenterDistance;
		this.angleToUpStart = angleToUpStart;
		this.angleToUpEnd = angleToUpEnd;

		noGraphicalSection = false;


		this.endForward = endForward;
		this.endRight = endRight;

		transform.position = position;
		
		// rotation is unchanged by rotation around forward
		transform.rotation = rotation;
		this.rotation = rotation;
		transform.RotateAround(transform.position, transform.forward, Mathf.Rad2Deg * bendDirectionAngle);
		this.rotationCenter = transform.position + transform.right * rotationCenterDistance;	
	}
	
	void Update () {
		// Graphical sections are created only when close enough.
		if (!noGraphicalSection) { // no graphical for tunnel with less height, but must still inherit values
			if (graphicalTunnelSection == null) {	// no graphical section created
				
				// if the camera don't see this section anymore, don't create any graphical section
				if (tunnelTypeId != -1 && MainShip.singleton.GetDistance() + Parameters.singleton.viewDistance > sectionDistance && MainShip.singleton.GetDistance() + Parameters.singleton.viewDistanceBack < sectionDistance) {
					// pass previous, next, and the end last nextSection in order to get all flags
					bool fadeSpeedCurveStart = previousSection == null || !previousSection.HasSpeedCurve() || previousSection.bendDirectionAngle != bendDirectionAngle; // speed curve also in the same direction
					bool fadeSpeedCurveEnd = nextSection == null || !nextSection.HasSpeedCurve() || nextSection.bendDirectionAngle != bendDirectionAngle;
					graphicalTunnelSection = TunnelSectionReserve.singleton.GetSection(tunnelTypeId);
					graphicalTunnelSection.transform.parent = transform;
					VirtualTunnelSection lastSection = this;
					// Multi-block graphics take their end frame from the last covered section,
					// nbBlocks-1 steps ahead.
					for (int i=1; i<graphicalTunnelSection.nbBlocks; i++) {
						lastSection = lastSection.nextSection;
					}
					graphicalTunnelSection.Initialize(rotationAngle, rotationCenter, rotationCenterDistance, bendDirectionAngle, twistOffsetStart, twistOffsetEnd, this.HasSpeedCurve(), fadeSpeedCurveStart, fadeSpeedCurveEnd, GetSpeedCurveIntensity(), lastSection.endRight, lastSection.endForward);
				}
			} else {
				// did the ship got through?
				if (MainShip.singleton.GetDistance() + Parameters.singleton.viewDistanceBack > (sectionDistance + (graphicalTunnelSection.nbBlocks-1) * Parameters.singleton.sectionLength)) {
					TunnelSectionReserve.singleton.UnloadTunnelSection(graphicalTunnelSection);
					graphicalTunnelSection = null;
				}
			}
		}
	}
	
	public bool HasSpeedCurve() {
		return rotationAngle > Parameters.singleton.speedCurveMinimumAngle / 180 * Mathf.PI;
	}
	
	public float GetSpeedCurveIntensity() {
		// Maps pi/2, the largest bend made, to 1.
		return rotationAngle / Mathf.PI * 2f;
	}

	// used for speed boost consecutiveness
	public bool HasSameBend(VirtualTunnelSection otherSection) {
		if (bendDirectionAngle != otherSection.bendDirectionAngle) 
			return false;
		
		if (rotationAngle != otherSection.rotationAngle)
			return false;

		return true;	
	}

	// asserts next not null
	public GraphicalTunnelSection ChooseFollower(float angleToUpStart, float angleToUpEnd, bool mustPrecedeBeginning, int maxOpenSections) {
		
		// create a bool exploitation list
		bool[] followerAccepted = new bool[followers.Length];
		float weightSum = 0;

		// filter de following with the angles, must precede beginning, too long for the closed zone
		for (int i=0; i<followers.Length; i++) {
			// the ship direction could be randomly chosen, but it creates some many variable tunnels -> we need the same angle
			if (followers[i].minAngleToUp <= angleToUpStart && followers[i].maxAngleToUp >= angleToUpStart
			    && followers[i].minAngleToUp <= angleToUpEnd && followers[i].maxAngleToUp >= angleToUpEnd) {
				// beginning check
				if (!mustPrecedeBeginning || followers[i].followedByBeginning) {
					// long pattern check : the next sections should be able to support this
					bool patternOk = true;
					if (followers[i].nbBlocks > 1) {
						VirtualTunnelSection nextSection = this.nextSection.nextSection;
						for (int n=1; n<followers[i].nbBlocks; n++) {
							// Every covered section must repeat the first one's bend and stay
							// inside the angle range; this reads sections ahead, which must exist.
							if (nextSection.HasSameBend(this.nextSection)
							    && followers[i].minAngleToUp <= nextSection.angleToUpEnd && followers[i].maxAngleToUp >= nextSection.angleToUpEnd) {
								nextSection = nextSection.nextSection;
							} else {
								patternOk = false;
							}
						}
					}
					// open check : this patterns cannot appear if the graphical sections do not support it
					// different levels :	- if there are enough open sections after the pattern then don't care about the next, it always has to be a starting sections
					//						- if this section cannot be followed by the begginning of an open pattern (typ. cross) then it must be followed by a closed pattern
					if (followers[i].isOpen && followers[i].nbBlocks > maxOpenSections) {
						patternOk = false;
					} else if (followers[i].isOpen && !followers[i].followedByBeginning && maxOpenSections == followers[i].nbBlocks) {
						bool hasClosedFollowing = false;
						foreach (GraphicalTunnelSection nextNext in followers[i].followers) {// test each next section
							// not open (must be closed), no twist or upside down patterns, and no bend
							if (!nextNext.isOpen && !nextNext.mustFaceUp && nextNext.minAngleToUp == 0 && nextNext.maxAngleToUp == 180) {
								hasClosedFollowing = true;
								break;
							}
						}
						if (!hasClosedFollowing) {
							patternOk = false;
						}
					}

					// final test
					if (patternOk) {
						followerAccepted[i] = true;
						weightSum += followersWeight[i];
					}
					else {
						followerAccepted[i] = false;
					}
				}
			}
		}

		// random angle according to weight
		float weightRandom = Randomizer.RandomFloat(0, weightSum);
		for (int i=0; i<followers.Length; i++) {
			if (followerAccepted[i]) {
				// Walks the cumulative weights; a zero weightSum returns the first accepted
				// follower.
				if (weightRandom <= followersWeight[i])
					return followers[i];
				weightRandom -= followersWeight[i];
			}
		}

		// if none have been found, launch again without "mustPrecedeBeginning"
		if (mustPrecedeBeginning) {
			FlurryAgent.LogError("No follower section can precede a beginning, trying without this constraint");
			return ChooseFollower(angleToUpStart, angleToUpEnd, false, maxOpenSections);
		}

		FlurryAgent.LogError("No suitable follower was found for id " + tunnelTypeId);
		// Last resort ignoring all filters, so a follower is always returned as long as followers
		// is not empty.
		return followers[Randomizer.RandomInt(followers.Length)];
	}
	
	public void SetTwist(float startTwist, float endTwist) {
		if (graphicalTunnelSection != null) {
			Debug.LogError("There is already a graphical section" + (sectionDistance > 1000 ? String.Empty : " (but distance < 1000)"));
		}
		this.twistOffsetStart = startTwist;
		this.twistOffsetEnd = endTwist;
		// Spreads the same end twist along covered sections, which have no graphic of their own.
		if (nextSection.noGraphicalSection) {
			nextSection.SetTwist(endTwist, endTwist);
		}
	}
}
