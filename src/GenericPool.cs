/*
 * Keeps a stack of inactive prefab copies parented under the pool. Start pre-fills it with
 * initialPoolSize items, and GetItem grows it by one whenever it is empty. Items are handed out
 * still inactive, so activating them is left to the caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GenericPool<T>  : MonoBehaviour where T : MonoBehaviour
{
	public T itemPrefab;
	public int initialPoolSize;
	Stack<T> itemStack = new Stack<T>();
	
	protected void Start()
	{
		for(int i = 0; i < initialPoolSize; i++)
			ExtendStack();
	}

	public T GetItem()
	{
		if(itemStack.Count == 0)
			ExtendStack();
		T item = itemStack.Pop();
		return item;
	}

	public void FreeItem(T item)
	{
		itemStack.Push(item); 
		item.gameObject.SetActiveRecursively(false);
	}

	void ExtendStack()
	{
		T newItem = (T)Instantiate(itemPrefab);
		newItem.name = itemPrefab.name + " " + Tools.NewId();
		newItem.transform.parent = transform;
		newItem.gameObject.SetActiveRecursively(false);
		// Subclasses set up per-item state here once, when the item is created, not on each reuse.
		InitializeItem(newItem);
		itemStack.Push(newItem);
	}

	protected virtual void InitializeItem(T item) {}
}
