/*
 * Asset data for a playable rider, with its price, icon, bike prefab and texture names.
 */
using UnityEngine;

public class Character : ScriptableObject
{
	public int id = 1000;
	public int cost = 1000;
	public Texture2D iconTexture;
	public Motorcycle prefab;
	public string[] bodyTextures;
	public string[] bikeTextures;
}
