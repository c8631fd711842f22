using UnityEngine;
using System.Collections.Generic;

/// <summary> 
/// This class handle several pools of tunnel sections.
/// <br/> 
/// In itself, it's not a pool, but a root node keeping references to all the pools,
/// one pool per tunnel type.
///  </summary>
public class TunnelSectionReserve : MonoBehaviour {

	public static TunnelSectionReserve singleton;

	public GraphicalTunnelSection defaultSectionPrefab;

	private Dictionary<int, TunnelSectionPool> poolDict=new Dictionary<int, TunnelSectionPool>();

	void Awake(){
		
		if(singleton!=null){
			Debug.LogError("Creating a second TunnelSectionReserve");
		}

		singleton=this;

		InitializeSectionPools();
	}

	private void InitializeSectionPools(){

		Stack<GraphicalTunnelSection> processStack=new Stack<GraphicalTunnelSection>();
		processStack.Push(defaultSectionPrefab);

		int idCounter=1;
		List<GraphicalTunnelSection> processedSections=new List<GraphicalTunnelSection>();
		processedSections.Add(defaultSectionPrefab);
		// Walks the follower graph depth-first from the default prefab, giving each reachable
		// prefab one id and one pool; the default prefab gets id 1.
		while(processStack.Count!=0){
			GraphicalTunnelSection section=processStack.Pop();
			// Ids are written onto the prefab assets, so instances inherit them and can find their
			// pool when unloaded.
			section.tunnelTypeId=idCounter++;
			CreatePool(section);
			foreach(GraphicalTunnelSection follower in section.followers){
				if(!processedSections.Contains(follower)){
					processStack.Push(follower);
					processedSections.Add(follower);
				}
			}
			// Stops after 999 ids so a follower cycle cannot hang startup; any prefabs still on
			// the stack get no pool.
			if(idCounter==1000){
				FlurryAgent.LogError("Looping while initializing the tunnel pools");
				return;
			}
		}
	}

	public GraphicalTunnelSection GetSection(int id){

		if(!poolDict.ContainsKey(id)){
			FlurryAgent.LogError("Unknown section id : "+id);
		}

		// An unknown id is logged first, then still throws KeyNotFoundException here.
		return poolDict[id].GetSection();
	}

	private void CreatePool(GraphicalTunnelSection sectionPrefab){

		TunnelSectionPool newPool=new TunnelSectionPool(sectionPrefab);
		poolDict.Add(sectionPrefab.tunnelTypeId , newPool);
	}

	public void UnloadTunnelSection(GraphicalTunnelSection section){

		// Scenery pieces go back to their own reserve before the section is pooled, so a reused
		// section starts with an empty list.
		foreach(GameObject sceneryPiece in section.sceneryPieces){
			SceneryPieceReserve.singleton.UnloadSceneryPiece(sceneryPiece);
		}
		section.sceneryPieces.Clear();

		TunnelSectionPool pool=poolDict[section.tunnelTypeId];
		pool.UnloadSection(section);
	}

	/// <summary> 
	/// This class is actually the pool, for a given tunnel section type.
	///  </summary>
	public class TunnelSectionPool{
	
		public GraphicalTunnelSection sectionPrefab;
	
		protected Stack<GraphicalTunnelSection> sectionList=new Stack<GraphicalTunnelSection>();
	
		public TunnelSectionPool(GraphicalTunnelSection prefab){
			sectionPrefab=prefab;
		}
	
		public GraphicalTunnelSection GetSection(){
			// Pools grow lazily by one instance at a time and never shrink.
			if(sectionList.Count==0){
				IncreasePool();
			}
			GraphicalTunnelSection section=sectionList.Pop();
			section.gameObject.SetActiveRecursively(true);
		
			return section; 
		}

		public void IncreasePool(){
			GraphicalTunnelSection section=(GraphicalTunnelSection)Instantiate(sectionPrefab);
			section.name=section.name+" "+Tools.NewId();
			section.transform.parent=TunnelSectionReserve.singleton.transform;
			// New instances are stored inactive under the reserve and only activated when taken.
			section.gameObject.SetActiveRecursively(false);
			sectionList.Push(section);
		}

		public void UnloadSection(GraphicalTunnelSection section){
			section.gameObject.SetActiveRecursively(false);
			sectionList.Push(section);
		}
	
	}
}
