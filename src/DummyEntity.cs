/*
 * Keeps an entity a fixed distanceAhead of the ship each frame while the game is playing. A static
 * registry, which instances join in Start and leave in OnDestroy, lets Reset move every instance
 * back to distance 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class DummyEntity : Entity {
    public float distanceAhead;
    
    private static List<DummyEntity> dummyEntities = new List<DummyEntity>();
    
    void Start() {
        dummyEntities.Add(this);
    }
    
    public static void Reset() {
        foreach(DummyEntity entity in dummyEntities) {
            if(entity) {
                entity.SetDistance(0);
            } else {
                // This branch is reached by an instance that Unity reports as destroyed but that
                // is still in the registry.
                Debug.LogError("Removed dummy entity still in list");
            }
        }
    }
    
    // Update is called once per frame
    void Update() {
        if(GameEngine.singleton.IsPlaying()) {
            SetDistance(MainShip.singleton.GetDistance() + distanceAhead);
        }
    }

    void OnDestroy() {
        dummyEntities.Remove(this);
    }
}
