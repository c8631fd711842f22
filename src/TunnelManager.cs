/*
 * Builds the tunnel ahead of the ship as a chain of fixed-length virtual sections and frees the
 * sections left behind. Each section is an arc traced by moving dummyObject along a bend. Reset
 * fills the ring buffer sectionArray up to the precomputation distance. After that, each playing
 * frame frees at most one old section and creates at most one new one. A new section's shape comes
 * either from a pending bend-pattern entry queued by AddPendingTunnelSection or from random draws
 * on the current Zone. SetGraphicalSection and SetFollower assign the graphical type and twist six
 * sections behind creation, so the following sections already exist and are linked.
 */
using UnityEngine;
using System.Collections.Generic;

public class TunnelManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake; a second instance logs an error and replaces the first.
	/// </summary>
	public static TunnelManager singleton;
	/// <summary>
	/// Cursor whose pose is the end of the last created section; CreateNewSection advances it,
	/// while CheckDirection and FindHorizontalBendDirection move it only temporarily and restore
	/// it.
	/// </summary>
	public Transform dummyObject;

	public VirtualTunnelSection virtualSectionPrefab;
	/// <summary>
	/// Slot is round(sectionDistance / sectionLength) wrapped by the array length, making a ring
	/// buffer: with length 40 and sectionLength 10, distances 30 and 430 share slot 3.
	/// </summary>
	private VirtualTunnelSection[] sectionArray;	// fixed array, the index is the section position, the value is the virtual tunne section
	/// <summary>
	/// Slot of the oldest live section; UnloadTunnelSection frees from here and advances it by one,
	/// wrapping.
	/// </summary>
	private int firstSectionIndex;
	/// <summary>
	/// Pool of inactive sections: FreeSection pushes and PopVirtualSection pops, instantiating when
	/// empty.
	/// </summary>
	private Stack<VirtualTunnelSection> virtualSectionStack = new Stack<VirtualTunnelSection>();
	/// <summary>
	/// Section number k sits at distance (k-1) * sectionLength, so -1 means none created yet and 0
	/// is the first section at -sectionLength.
	/// </summary>
	public int sectionCounter;	// counter for the virtual tunnel sections' names, never reinitialized in a level
	/// <summary>
	/// Only grows and is wrapped where used; the start value -1 wraps to the first section's slot.
	/// </summary>
	public int lastUnsetSectionIndex;
	/// <summary>
	/// Kept across sections: redrawn only on freshly drawn sections with threshold
	/// 1/horizontalityLength, otherwise inherited.
	/// </summary>
	private bool isHorizontal;

	/// <summary>
	/// A pattern-imposed section: bending is used directly as rotationAngle in radians, and
	/// direction is in degrees, converted when consumed.
	/// </summary>
	public class PendingTunnelSection {
		public GraphicalTunnelSection prefab;
		public int position;
		public float bending;
		public float direction;
		public PendingTunnelSection(GraphicalTunnelSection prefab, int pos, float bend, float dir) {
			this.prefab = prefab;
			position = pos;
			bending = bend;
			direction = dir;
		}
	}
	/// <summary>
	/// Must stay in ascending position order, as only its head is compared with sectionCounter.
	/// </summary>
	private LinkedList<PendingTunnelSection> pendingQueue = new LinkedList<PendingTunnelSection>();
	private int lastBendPatternSection = -1;
	
	void Awake() {
		if (singleton != null)
			Debug.LogError("Second TunnelManager created");
		singleton = this;
	}

	public void Reset() {
		if (sectionArray != null) {
			for (int i=0; i<sectionArray.Length; i++) {
				if (sectionArray[i] != null) {
					FreeSection(sectionArray[i]);
					sectionArray[i] = null;
				}
			}
		}
		else {
			// One slot per section between the backward and forward limits plus margin, e.g. (200
			// - (-50)) / 10 + 10 = 35 slots for sectionLength 10.
			int nbSections = Mathf.RoundToInt((Parameters.singleton.precomputationDistance - Parameters.singleton.logicalBackwardViewDistance) / Parameters.singleton.sectionLength) + 10; // fixed 10, should be enough for 200 + (-50), even 100+(-500)
			sectionArray = new VirtualTunnelSection[nbSections];
		}
		pendingQueue.Clear();
		lastBendPatternSection = -1;

		// The first section lies at -sectionLength, whose slot round(-1) wraps to the last index.
		firstSectionIndex = sectionArray.Length -1;
		sectionCounter = -1;
		lastUnsetSectionIndex = -1;
		// The dummy restarts at the origin facing +z; the loop below then creates sections until
		// CreateNewSection returns null at the precomputation limit.
		dummyObject.transform.position = Vector3.zero;
		dummyObject.transform.rotation = Quaternion.identity;

		while (CreateNewSection() != null) ;
	}
	

	void Update () {
		if (!GameEngine.singleton.IsPlaying()) return;

		// Unloading runs first, so a freed ring slot is available before a new section needs one.
		UnloadTunnelSection();
		CreateNewSection();
	}

	/// <summary>
	/// Appends one section after the last one and returns it, or returns null when the new
	/// section's start would not be below precomputationDistance ahead of the ship. rotationAngle
	/// is the arc's turn and bendDirectionAngle the roll of the plane it turns in, both in radians.
	/// </summary>
	protected VirtualTunnelSection CreateNewSection() {
		float distance = - Parameters.singleton.sectionLength;
		VirtualTunnelSection previousSection = null;
		if (sectionCounter != -1) {

			// Section number k lives at slot (k-1) wrapped, so the last created section, number
			// sectionCounter, is at sectionCounter-1.
			previousSection = sectionArray[(sectionCounter-1 + sectionArray.Length) % sectionArray.Length];
			// Example: sectionLength 10, previous at 190, ship at 0, precomputation 200: 200 is
			// not below 200, so nothing is created this frame.
			if (Parameters.singleton.sectionLength + previousSection.sectionDistance - MainShip.singleton.GetDistance() < Parameters.singleton.precomputationDistance) {
				distance = Parameters.singleton.sectionLength + previousSection.sectionDistance;
			} else {
				return null;
			}
		}

		sectionCounter ++;
		
		// Vector3.Angle returns degrees; with the identity start the first value is 90.
		float angleToUpStart = Vector3.Angle(dummyObject.forward, Vector3.up);

		float rotationAngle;
		float bendDirectionAngle;
		GraphicalTunnelSection prefab = null;
		// A pending entry is used only when its position equals the new section number exactly.
		if (pendingQueue.Count != 0 && pendingQueue.First.Value.position == sectionCounter) {
			// get from the pattern targeted for here
			PendingTunnelSection pendingSection = pendingQueue.First.Value;
			pendingQueue.RemoveFirst();
			prefab = pendingSection.prefab;
			rotationAngle = pendingSection.bending;
			bendDirectionAngle = pendingSection.direction * Mathf.PI/180f;
		}
		else {
			// get from the zone
			Zone zone = ZoneManager.singleton.GetZone(distance);
	
			// choose line or curve proportion, use the same angle
			if (previousSection != null && Randomizer.RandomFloat() > 1f / ZoneManager.singleton.GetZone(distance).curveAverageLength) {
				// A draw above 1/curveAverageLength repeats the previous bend and roll unchanged;
				// with curveAverageLength 4, any draw above 0.25 repeats.
				bendDirectionAngle = previousSection.bendDirectionAngle;
				rotationAngle = previousSection.rotationAngle;
			}
			else {
				if (Randomizer.RandomFloat() < zone.curveProportion) {
					// curve
					float randRap = Randomizer.RandomFloat(zone.minSpeedCurveBend,  zone.maxSpeedCurveBend);
					// randRap 0.5 gives 0.5*0.01 + 0.5*1.571, about 0.79 rad.
					rotationAngle = (1 - randRap) * 0.01f + randRap *  Mathf.PI/2;	// from epsilon to 90°
				}
				else {
					// line
					float randRap = Randomizer.RandomFloat(zone.minLineCurve,  zone.maxLineCurve);
					// Same mapping; with the default line range of 0 to 0.1, straights reach at
					// most about 0.17 rad.
					rotationAngle = (1 - randRap) * 0.01f + randRap *  Mathf.PI/2;	// from epsilon to 90°
				}
				
				
				// The roll changes by a random number of degrees within the zone's range, with
				// random sign, and is then wrapped into the 2π range.
				if (previousSection != null)
					// can turn ...
					bendDirectionAngle = Tools.ClampAngle2Pi(previousSection.bendDirectionAngle + Randomizer.RandomFloat(zone.minOrientationChange, zone.maxOrientationChange) * Mathf.PI /180 * (Randomizer.RandomBool()?1:-1));
				else
					// first section, no turn.
					bendDirectionAngle = 0;
					
				
				// choose horizontal or not
				isHorizontal = Randomizer.RandomFloat() > 1f / zone.horizontalityLength ? isHorizontal : (Randomizer.RandomFloat() < zone.horizontalProportion);

				// override bending angle for horizontal
				if (isHorizontal) {
					// Replaces the roll with whichever of eight candidates leaves the end
					// direction flattest.
					bendDirectionAngle = FindHorizontalBendDirection(rotationAngle);
				} 
				
			}

		}
		
		// If the end heading would not have positive z, the roll is turned by π so the arc bends
		// the other way; pattern sections are flipped as well, with a logged error.
		if (!CheckDirection(rotationAngle, bendDirectionAngle)) {
			bendDirectionAngle = Tools.ClampAngle2Pi(Mathf.PI + bendDirectionAngle);
			if (prefab)
				FlurryAgent.LogError("A bend pattern section has been turned over");
		}
		
		// create corresponding straight (if the angle is zero, the rotationCenterDistance will be infinity
		float rotationCenterDistance = Parameters.singleton.sectionLength / rotationAngle;
		// The saved pose becomes the new section's start; the radius follows from arc length /
		// angle, e.g. 10 / 0.5 = 20.
		Vector3 previousPosition = dummyObject.position;
		Quaternion previousRotation = dummyObject.rotation;
		// Roll into the bend plane, swing along the arc about a center lying
		// rotationCenterDistance to the right, then roll back; RotateAround takes degrees, hence
		// the conversion.
		dummyObject.RotateAroundLocal(dummyObject.forward, bendDirectionAngle);
		dummyObject.RotateAround(dummyObject.transform.position + dummyObject.right * rotationCenterDistance, dummyObject.up, rotationAngle*180/Mathf.PI);
		dummyObject.RotateAroundLocal(dummyObject.forward, -bendDirectionAngle);

		float angleToUpEnd = Vector3.Angle(dummyObject.forward, Vector3.up);

		// get a virtual tunnel section with the good rotation center
		VirtualTunnelSection nextVirtualSection;
		if (prefab == null) {
			nextVirtualSection = PopVirtualSection();
		}
		else {
			nextVirtualSection = GetSpecificVirtualSection(prefab);
		}
		
		// update the graphical section at n it-6
		if (sectionCounter > 5)
			SetGraphicalSection((lastUnsetSectionIndex + sectionArray.Length) % sectionArray.Length, prefab != null);
		
		// init section parameters
		float twistOffset = previousSection == null ? 0 : previousSection.twistOffsetEnd;
		// The graphical step above ran before this section is added, on the section six numbers
		// back, whose five successors are already linked. The twist starts from the previous end
		// and SetGraphicalSection may later rewrite it.
		nextVirtualSection.Initialize(distance, previousPosition, previousRotation, rotationCenterDistance, rotationAngle, bendDirectionAngle, twistOffset, angleToUpStart, angleToUpEnd, dummyObject.forward, dummyObject.right);
		AddSection(nextVirtualSection);

		// update pattern manager
		if (nextVirtualSection.sectionDistance >= 0)
			PatternManager.singleton.FillTunnelSectionTo(nextVirtualSection.sectionDistance  + Parameters.singleton.sectionLength);

		return nextVirtualSection;
	}
	
	/// <summary>
	/// Runs the same three rotations as CreateNewSection, tests the end forward's z, and restores
	/// the dummy pose, so it leaves no lasting change.
	/// </summary>
	private bool CheckDirection(float rotationAngle, float bendDirection) {
		Vector3 previousPosition = dummyObject.position;
		Quaternion previousRotation = dummyObject.rotation;
		float rotationCenterDistance = Parameters.singleton.sectionLength / rotationAngle;
		dummyObject.RotateAroundLocal(dummyObject.forward, bendDirection);
		dummyObject.RotateAround(dummyObject.transform.position + dummyObject.right * rotationCenterDistance, dummyObject.up, rotationAngle*180/Mathf.PI);
		dummyObject.RotateAroundLocal(dummyObject.forward, -bendDirection);

		bool result = dummyObject.forward.z > 0;
		
		// keep the same position
		dummyObject.position = previousPosition;
		dummyObject.rotation = previousRotation;

		return result;
	}
	
	/// <summary>
	/// Tries eight rolls 45° apart from a random offset and returns the one whose end forward has
	/// the smallest absolute y, the earlier candidate winning ties; the dummy is restored after
	/// each try.
	/// </summary>
	private float FindHorizontalBendDirection(float rotationAngle) {
		float bestBendDirection = 0;
		float minYAngle = float.MaxValue;
		float offsetAngle = Randomizer.RandomFloat(0, 360);
		// i runs 0,45,...,315 degrees from the offset; the direction is turned into radians, as
		// RotateAroundLocal and the returned bend direction take.
		for (int i=0; i<360; i+=45) {
			float bendDirectionAngle = Tools.ClampAngle360(i + offsetAngle) * Mathf.Deg2Rad;

			Vector3 previousPosition = dummyObject.position;
			Quaternion previousRotation = dummyObject.rotation;
			float rotationCenterDistance = Parameters.singleton.sectionLength / rotationAngle;
			dummyObject.RotateAroundLocal(dummyObject.forward, bendDirectionAngle);
			dummyObject.RotateAround(dummyObject.transform.position + dummyObject.right * rotationCenterDistance, dummyObject.up, rotationAngle*180/Mathf.PI);
			dummyObject.RotateAroundLocal(dummyObject.forward, -bendDirectionAngle);
			
			float verticalAngle = Mathf.Abs(dummyObject.forward.y);
			if (verticalAngle < minYAngle) {
				minYAngle = verticalAngle;
				bestBendDirection = bendDirectionAngle;
			}
			
			// keep the same position
			dummyObject.position = previousPosition;
			dummyObject.rotation = previousRotation;
		}
		return bestBendDirection;
	}
	
	/// <summary>
	/// Fixes one section's graphical type from its predecessor's follower list and sets its twist;
	/// every path advances lastUnsetSectionIndex by one.
	/// </summary>
	public void SetGraphicalSection(int indexCurrentSection, bool mustPrecedeBeginning) {
		VirtualTunnelSection currentSection = sectionArray[indexCurrentSection];
		// For the first section the preceding slot is empty, so SetFollower falls back to the
		// default prefab.
		VirtualTunnelSection previousSection = sectionArray[(indexCurrentSection-1 + sectionArray.Length) % sectionArray.Length];

		// no section or "empty" section
		if (currentSection.noGraphicalSection || currentSection.tunnelTypeId != -1) {
			// Chained blocks and sections that already hold a type skip the twist work, and the
			// beginning constraint is not passed.
			SetFollower(previousSection, currentSection, false);
			this.lastUnsetSectionIndex ++;
			return;
		}

		// speed curve attribute
		SetFollower(previousSection, currentSection, mustPrecedeBeginning);
		this.lastUnsetSectionIndex ++;

		// original algorithm
		if (currentSection.mustFaceUp) {
			// get previous sections count if they must be face-up
			int nbSections = 0;
			// Walks back over at most four sections that need no face-up and have no graphical
			// section yet; these spread the roll needed to bring this one face up.
			VirtualTunnelSection firstSection = currentSection;
			for (int i=1; i<=4; i++) {
				VirtualTunnelSection section = firstSection.previousSection;
				if (section != null && !section.mustFaceUp && section.graphicalTunnelSection == null) {
					nbSections ++;
					firstSection = section;
				}
				else
					break;
			}
			if (firstSection != currentSection) {
				// u-turn needed, first section has to be face up
				
				// angle between up and inital start
				float initialStartAngle = firstSection.twistOffsetStart;
				// angle between up and final end (use plane and not full angle)
				float finalEndAngle = Vector3.Angle(Vector3.Cross(Vector3.up, currentSection.endForward), currentSection.endRight);
				// Vector3.Angle is unsigned; the sign comes from whether endRight tilts upward.
				if (currentSection.endRight.y > 0) finalEndAngle = -finalEndAngle;
				// After the conversion to radians, the line below shifts the target by whole turns
				// to within π of the start, so the roll goes the shorter way.
				finalEndAngle *= Mathf.Deg2Rad;
				// delta angle with initial in [-pi, pi]
				finalEndAngle = Tools.ClampAnglePi(finalEndAngle - initialStartAngle) + initialStartAngle;

				// compute interval of angle depending on the number of sections
				int i=0;
				while (firstSection != currentSection) {
					// Linear split: with nbSections 2, start 0 and end 1 rad, the sections get
					// 0→0.5 and 0.5→1, and the face-up section then holds 1 throughout.
					firstSection.SetTwist(initialStartAngle * (nbSections - i) / nbSections + finalEndAngle * i / nbSections, initialStartAngle * (nbSections - (i+1)) / nbSections + finalEndAngle * (i+1) / nbSections);
					i++;
					firstSection = firstSection.nextSection;
				}
				currentSection.SetTwist(finalEndAngle, finalEndAngle);
			}
			else {
				// start is correct, the section is already face up
				float previousEndOffset = previousSection == null ? 0 : previousSection.twistOffsetEnd;
				currentSection.SetTwist(previousEndOffset, previousEndOffset);
			}

		}
		else {
			// not need to be twisted, just copy end twist from last section
			float previousEndOffset = previousSection == null ? 0 : previousSection.twistOffsetEnd;
			currentSection.SetTwist(previousEndOffset, previousEndOffset);
		}
	}
	
	/// <summary>
	/// A chained block copies the previous section's attributes; otherwise previous.ChooseFollower
	/// picks a prefab whose attributes are copied onto current.
	/// </summary>
	private void SetFollower(VirtualTunnelSection previous, VirtualTunnelSection current, bool mustPrecedeBeginning) {
		if (current.noGraphicalSection) {
			current.followers = previous.followers;
			current.followersWeight = previous.followersWeight;
			current.mustFaceUp = previous.mustFaceUp;
			current.isOpen = previous.isOpen;
			current.tunnelTypeId = previous.tunnelTypeId;
		}
		else {

			// Open budget in sections: the view distance in sections minus every section back to
			// the nearest closed graphical one, chained blocks included. Example: budget 10, an
			// open single, an open 3-block section, then a closed one gives 10 - 1 - 3 = 6.
			int viewDistanceOfGraphicalSections = Mathf.RoundToInt(Parameters.singleton.viewDistance / Parameters.singleton.sectionLength);
			int noGraphicalClosedSectionCouter = 0;
			for (VirtualTunnelSection tmpSection = previous; viewDistanceOfGraphicalSections > 0 && tmpSection != null; tmpSection = tmpSection.previousSection) {
				if (tmpSection.noGraphicalSection) {
					noGraphicalClosedSectionCouter ++;
				}
				else {
					// "open" is important, i.e. this has enough graphical sections to make a change while the ship is in it
					// closed = blockers
					if (tmpSection.isOpen) {
						viewDistanceOfGraphicalSections -= 1 + noGraphicalClosedSectionCouter;
					}
					else {
						break;
					}

					noGraphicalClosedSectionCouter = 0;
				}
			}
			
			// No previous section means the reserve's default prefab.
			GraphicalTunnelSection nextPrefab = previous == null ? TunnelSectionReserve.singleton.defaultSectionPrefab : previous.ChooseFollower(current.angleToUpStart, current.angleToUpEnd, mustPrecedeBeginning, viewDistanceOfGraphicalSections);
			current.followers = nextPrefab.followers;
			current.followersWeight = nextPrefab.followersWeight;
			current.mustFaceUp = nextPrefab.mustFaceUp;
			current.isOpen = nextPrefab.isOpen;
			current.tunnelTypeId = nextPrefab.tunnelTypeId;
			
			// Marks the next nbBlocks-1 sections as chained blocks; nextSection is followed
			// without null checks, so those sections must already exist.
			if (nextPrefab.nbBlocks > 1) {
				// chain the virtual sections as the graphical takes the place of many virtual
				VirtualTunnelSection nextSection = current.nextSection;
				for (int i=1; i<nextPrefab.nbBlocks; i++) {
					nextSection.noGraphicalSection = true;
					nextSection = nextSection.nextSection;
				}
			}
		}
	}
	
	/// <summary>
	/// A pattern section takes its prefab's attributes at once, so its tunnelTypeId is no longer -1
	/// when SetGraphicalSection reaches it.
	/// </summary>
	private VirtualTunnelSection GetSpecificVirtualSection(GraphicalTunnelSection prefab) {
		VirtualTunnelSection result = PopVirtualSection();
		result.followers = prefab.followers;
		result.followersWeight = prefab.followersWeight;
		result.mustFaceUp = prefab.mustFaceUp;
		result.isOpen = prefab.isOpen;
		result.tunnelTypeId = prefab.tunnelTypeId;
		return result;
	}

	/// <summary>
	/// tunnelTypeId -1 means no type chosen yet, which also keeps VirtualTunnelSection.Update from
	/// loading graphics for it.
	/// </summary>
	private VirtualTunnelSection PopVirtualSection() {
		if (virtualSectionStack.Count == 0) {
			// use a prefab to have collider ...
			VirtualTunnelSection newSection = (VirtualTunnelSection)Object.Instantiate(virtualSectionPrefab);
			newSection.name = "Virtual tunnel section " + Tools.NewId();
			virtualSectionStack.Push(newSection);
			newSection.transform.parent = transform;
		}
		VirtualTunnelSection section = virtualSectionStack.Pop();
		section.tunnelTypeId = -1;
		return section;
	}
	
	private void AddSection(VirtualTunnelSection newSection) {
		// Example: sectionLength 10, array length 40: distance 30 gives slot 3, distance -10 gives
		// slot 39.
		int sectionIndex = (Mathf.RoundToInt(newSection.sectionDistance / Parameters.singleton.sectionLength) + sectionArray.Length ) % sectionArray.Length;
		// An occupied slot is only logged; the new section overwrites it.
		if (sectionArray[sectionIndex] != null)
			FlurryAgent.LogError("There is already a section at " + sectionIndex);
		
		// store in the array
		sectionArray[sectionIndex] = newSection;
		
		// chain
		newSection.nextSection = null;
		int previousIndex = (sectionIndex - 1 + sectionArray.Length) % sectionArray.Length;
		// Links both ways with whatever holds the preceding slot, which may be null.
		newSection.previousSection = sectionArray[previousIndex];
		if (sectionArray[previousIndex] != null) {
			sectionArray[previousIndex].nextSection = newSection;
		}
	}
	
	/// <summary>
	/// Unloads the graphic, returns the section to the pool and deactivates it; Initialize
	/// reactivates it on reuse.
	/// </summary>
	private void FreeSection(VirtualTunnelSection section) {
		// unload graphical pattern
		if (section.graphicalTunnelSection != null) {
			TunnelSectionReserve.singleton.UnloadTunnelSection(section.graphicalTunnelSection);
		}
		// use the stack
		virtualSectionStack.Push(section);

		section.gameObject.active = false;
	}

	private void UnloadTunnelSection() {
		// Frees at most one section per frame, the oldest, once its end lies before the ship
		// distance plus logicalBackwardViewDistance.
		if (sectionCounter <= 1) return;
		
		VirtualTunnelSection oldest = sectionArray[firstSectionIndex];
		// test not oldest but if before the ship
		if (oldest.sectionDistance + Parameters.singleton.sectionLength < MainShip.singleton.GetDistance() + Parameters.singleton.logicalBackwardViewDistance) {
			int sectionIndex = firstSectionIndex;
			if (sectionArray[sectionIndex] != oldest) {
				FlurryAgent.LogError("Section at " + sectionIndex + " is not the correct one");
			}
			sectionArray[sectionIndex] = null;
			
			firstSectionIndex = (firstSectionIndex+1) % sectionArray.Length;
			
			FreeSection(oldest);
		}
	}
	
	public VirtualTunnelSection GetTunnelSection(float distance) {
		// Floor maps any distance inside a section to its slot: sectionLength 10 and distance 37
		// give slot 3, the section starting at 30.
		int index = (Mathf.FloorToInt(distance / Parameters.singleton.sectionLength) + sectionArray.Length ) % sectionArray.Length;
		return sectionArray[index];
	}

	/// <summary>
	/// A non-increasing position is logged but still queued, and lastBendPatternSection is
	/// overwritten with it.
	/// </summary>
	public void AddPendingTunnelSection(GraphicalTunnelSection prefab, float bending, float direction, int position) {
		pendingQueue.AddLast(new PendingTunnelSection(prefab, position, bending, direction));
		if (position <= lastBendPatternSection)
			FlurryAgent.LogError("Placing a bend pattern before another");
		lastBendPatternSection = position;
	}

	/// <summary>
	/// First section number free for a new pattern: one after the last queued entry, else one after
	/// the last created section.
	/// </summary>
	public int GetNextFreeSection() {
		if (pendingQueue.Count != 0)
			return pendingQueue.Last.Value.position+1;
		return sectionCounter+1;
	}

	public int GetLastBendPatternSection() {
		return lastBendPatternSection;
	}
}
