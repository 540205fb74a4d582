/*
 * A despawn listener whose Despawning override is empty, so despawn events get no extra handling.
 */
using UnityEngine;

public class TimedDespawnerListenerProjectileEnd : TriggeredDespawnerListener {

	public override void Despawning(TriggeredSpawner.EventType eType, Transform transDespawning) {
	}
	
}
