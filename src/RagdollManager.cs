/*
 * Shared ragdoll settings: hit, bone-break and sliding clips, shadow and bone prefabs, a bone
 * material and a minimum crash animation time.
 */
using UnityEngine;

public class RagdollManager : SingletonScript<RagdollManager>
{
	public AudioClip[] hitClips;

	public AudioClip boneBreakClip;

	public AudioClip slidingClip;
	public AudioClip[] carHitClips;
	public AudioClip[] constructionHitClips;

	public GameObject shadowPrefab;
	public GameObject bonePrefab;
	public Material boneMaterial;

	public float minCrashAnimationTime = 0.6f;
}
