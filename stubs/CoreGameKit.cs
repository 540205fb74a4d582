// Stand-in for Core GameKit's despawner listener: the despawner calls Despawning on it.
using UnityEngine;

public class TriggeredSpawner : MonoBehaviour
{
	public enum EventType { Visible, Invisible, OnCollision, OnTrigger }
}

public class TriggeredDespawnerListener : MonoBehaviour
{
	public virtual void Despawning (TriggeredSpawner.EventType eType, Transform transDespawning) { }
}
