/*
 * Tracks entities in three lists ordered by distance: far (not yet in view), normal (in view and
 * checked for collision) and behind (passed and waiting to be freed). Each Update, CollideEntities
 * moves entities from far to normal within viewDistance. It then sends normal entities to
 * CollideEntity when they are within both radii, or to behind once the ship passes them by more
 * than the forward radius. Finally it frees behind entities. Every loop stops at the first entity
 * still out of range, which relies on the ascending order that AddEntityToList keeps in farList.
 * Subclasses supply the radii and the free and collide actions.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class GenericEntityManager<T> : MonoBehaviour
	where T: Entity
{
	private LinkedList<T> farList = new LinkedList<T>();
	protected LinkedList<T> normalList = new LinkedList<T>();
	private LinkedList<T> behindList = new LinkedList<T>();
	
	protected virtual float GetCollideRadiusForward() {
		return Parameters.singleton.collideRadiusForward;
	}
	
	protected virtual float GetCollideRadiusLateral() {
		return Parameters.singleton.collideRadiusLateral;
	}
	
	public virtual void Reset() {
		
		foreach(T entity in behindList) {
			FreeEntity(entity);
		}
		
		behindList.Clear();
		
		foreach(T entity in normalList) {
			FreeEntity(entity);
		}
		
		normalList.Clear();
		
		foreach(T entity in farList) {
			FreeEntity(entity);
		}
		
		farList.Clear();
	}
	
	protected abstract void FreeEntity(T entity);
	
	protected abstract void CollideEntity(T entity);

	void Update () {
		if(!Parameters.singleton) {
			return;
		}
		
		CollideEntities();
	}

	protected void CollideEntities() {
		float distForward = GetCollideRadiusForward();
		float distLateral = GetCollideRadiusLateral();

		LinkedListNode<T> node = farList.First;
		
		while(node != null) {
			T entity = node.Value;
			
			if(entity.GetDistance() > MainShip.singleton.GetDistance() + Parameters.singleton.viewDistance) {
				break;
			}
			
			node = node.Next;
			// Advances first and removes afterwards, so the loop keeps a valid node.
			if(node != null) {
				farList.Remove(node.Previous);
			} else {
				farList.RemoveLast();
			}
			
			normalList.AddLast(entity);
			// Entities are activated only when they come within view distance.
			entity.gameObject.SetActiveRecursively(true);
		}
		
		node = normalList.First;
		
		while(node != null) {
			T entity = node.Value;
			
			if(entity.GetDistance() - MainShip.singleton.GetDistance() > distForward) {
				break;
			}
			
			// Measures from the ship's previousDistance, so an entity the ship moved past during
			// this frame can still be checked for collision.
			if(MainShip.singleton.previousDistance - entity.GetDistance() > distForward) { // if the entity is far behind
				behindList.AddLast(entity);
				
				node = node.Next;
				if(node != null) {
					normalList.Remove(node.Previous);
				} else {
					normalList.RemoveLast();
				}
			} else if(Mathf.Abs(Tools.GetAngleDistance(entity.GetAngle(), MainShip.singleton.GetAngle())) * Parameters.singleton.tunnelRadius/180 * Mathf.PI < distLateral) { // collide
				// Keeps the next node before removal, because CollideEntity takes ownership of the
				// entity.
				LinkedListNode<T> next = node.Next;
				normalList.Remove(node);
				CollideEntity(entity);
				node = next;
			} else {
				node = node.Next;
			}		
		}
		
		node = behindList.First;
		
		while(node != null) {
			T entity = node.Value;
			
			// Entities up to the ship's distance plus viewDistanceBack are freed; the first entity
			// beyond that ends the loop.
			if(entity.GetDistance() > MainShip.singleton.GetDistance() + Parameters.singleton.viewDistanceBack) {
				break;
			}
			
			FreeEntity(entity);
			
			node = node.Next;
			if(node != null) {
				behindList.Remove(node.Previous);
			} else {
				behindList.RemoveLast();
			}
		}
	}
	
	public void AddEntityToList(T entity) {
		// Add to list
		if(farList.Count == 0 || entity.GetDistance() >= farList.Last.Value.GetDistance()) {
			farList.AddLast(entity);
		} else {
			LinkedListNode<T> node = farList.Last;
			while(node != null && node.Value.GetDistance() > entity.GetDistance()) {
				node = node.Previous;
			}
			
			if(node == null) {
				farList.AddFirst(entity);
			} else {
				farList.AddAfter(node, entity);
			}
		}
	}
	
	/// <summary>
	/// Returns only the in-view list, not the far or behind entities.
	/// </summary>
	public LinkedList<T> GetEntityList() {
		return normalList;
	}
}
