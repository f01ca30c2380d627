/*
 * Singleton whose lifecycle methods and ShowOfferWall all have empty bodies.
 */
using UnityEngine;

public class TapJoyManagerx : SingletonScript<TapJoyManagerx>
{
	void OnEnable()
	{
	}
	void OnDisable()
	{
	}
	void Awake()
	{
	}
	
	public void ShowOfferWall()
	{
	}
	
}
