/*
 * Collects static helpers. There are launch checks against saved preferences, and recursive
 * setters that apply visibility, layer, colour, collider and rigidbody settings to a transform and
 * all its descendants. There are also component and transform lookups, and number parsing that
 * ignores the device culture. The recursive setters walk children depth-first and change only
 * objects that carry the relevant component.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

public static class Utilityx
{
	public static bool FirstLaunchOfTheDay()
	{
		// The default 0 makes a first-ever run count as a new day. This method doesn't store
		// today's value, so it keeps returning true until LastLaunchDate is written.
		int lastDay = PlayerPrefsx.GetIntSimple("LastLaunchDate", 0);
		// The date as yyyymmdd, so each day gives its own number.
		int day = DateTime.Today.Year * 10000 + DateTime.Today.Month * 100 + DateTime.Today.Day;
		return day != lastDay;
	}
	
	public static bool FirstLaunch()
	{
		int hasLaunchedBefore = PlayerPrefsx.GetIntSimple("FirstLaunch", 0);
		// This returns true until the key holds a non-zero value, and it only reads the key.
		return hasLaunchedBefore == 0;
	}

	public static void SetVisibility(Transform trans, bool visible)
	{
		Renderer rend = trans.GetComponent<Renderer>();
		if (rend && rend.enabled != visible) rend.enabled = visible;
		
		foreach(Transform child in trans) SetVisibility(child, visible);
	}
	
	public static void SetLayer(Transform trans, int layer)
	{
		trans.gameObject.layer = layer;
		foreach(Transform child in trans) SetLayer(child, layer);
	}
	
	public static void SetColor(this Transform trans, Color color)
	{
		// Renderer.material gives each renderer its own material instance, so colours set here
		// don't reach other objects sharing the asset.
		if(trans.GetComponent<Renderer>())
			trans.GetComponent<Renderer>().material.color = color;

		foreach(Transform child in trans) SetColor(child, color);
	}
	
	public static void SetCollider(Transform trans, bool enabled)
	{
		if(trans.GetComponent<Collider>()) 
			trans.GetComponent<Collider>().enabled = enabled;
		
		foreach(Transform child in trans) SetCollider(child, enabled);
	}
    
    public static void SetUseGravity(Transform trans, bool enabled)
	{
		if(trans.GetComponent<Rigidbody>()) 
			trans.GetComponent<Rigidbody>().useGravity = enabled;
		
		foreach(Transform child in trans) SetUseGravity(child, enabled);
	}
    
    public static void SetKinematic(Transform trans, bool enabled)
	{
        if(trans.GetComponent<Rigidbody>()) 
            trans.GetComponent<Rigidbody>().isKinematic = enabled;
			
		foreach(Transform child in trans) SetKinematic(child, enabled);
	}
	
	public static T GetComponentUpwardsFrom<T>(GameObject g) where T : Component
	{
		T foundT;
		Transform transform = g.transform;
		// The object itself is checked first, then each ancestor in turn. If nothing up to the
		// root has a T, the result is null.
		do
		{
			foundT = GetComponentFrom<T>(transform);
			if(foundT != null)
				break;
				
			transform = transform.parent;
		}while(transform != null);
			
		return foundT;
	}
	
	public static T GetComponentFrom<T>(GameObject g) where T : Component
	{
		return (T)g.GetComponent(typeof(T));
	}
	
	public static T GetComponentFrom<T>(Component c) where T : Component
	{
		return (T)c.GetComponent(typeof(T));
	}
	
	public static T[] GetComponentsInChildrenFrom<T>(GameObject g) where T : Component
	{
		return ConvertObjectArray<T>(g.GetComponentsInChildren(typeof(T)));
	}
	
	public static T[] ConvertObjectArray<T>(UnityEngine.Object[] objects) where T : UnityEngine.Object
	{
		// Every element must be a T, or the cast throws.
		return Array.ConvertAll<UnityEngine.Object, T>(objects, delegate(UnityEngine.Object o) 
		{ return (T)o; });
	}
	
	public static Transform FindTransform(Transform trans, string name)
	{
		if(trans.name == name)
			return trans; 
			
		// GetComponentsInChildren includes trans itself and skips inactive descendants by default.
		// The first match in its order wins.
		Transform[] potentials = trans.GetComponentsInChildren<Transform>();
		foreach(var potent in potentials)
		{
			if(potent.name == name)
				return potent;
		}
		
		return null;
	}
	
	public static Transform FindTransformContaining(Transform trans, string name)
	{
		// The match is a case-insensitive substring test, so "door" matches "FrontDoor_01".
		if(trans.name.ToLower().Contains(name.ToLower())) 
			return trans;
			
		Transform[] potentials = trans.GetComponentsInChildren<Transform>();
		foreach(var potent in potentials)
		{
			if(potent.name.ToLower().Contains(name.ToLower()))
				return potent;
		}
		
		return null;
	}
	
	public static Transform[] FindTransformsContaining(Transform trans, string name)
    {
        List<Transform> transforms = new List<Transform>();
        if(trans.name.ToLower().Contains(name.ToLower())) 
            transforms.Add(trans);
			
		// trans is also returned by GetComponentsInChildren; it was checked above.
		Transform[] potentials = trans.GetComponentsInChildren<Transform>();
		foreach(var potent in potentials)
		{
			if(potent != trans && potent.name.ToLower().Contains(name.ToLower()))
            {
				transforms.Add(potent);
            }
        }
        
        return transforms.ToArray();
	}
	
	public static T ReplaceComponent<T>(this GameObject g) where T : Component
	{
		T component = g.GetComponent<T>();
		// Destroy is deferred until the end of the frame, so the old and new components coexist
		// briefly on g.
		UnityEngine.Object.Destroy(component);
		return g.AddComponent<T>();
	}
    
    public static int ActiveChildCount(this Transform t)
    {
            int activeCount = 0;
            foreach(Transform child in t)
            {
                // Only direct children are counted, and only those active themselves and under
                // active parents.
                if(child.gameObject.activeInHierarchy)
                    ++activeCount;
            }
            
            return activeCount;
    }
    
    public static List<Transform> GetChildren(Transform t)
    {
        List<Transform> children = new List<Transform>();
        // This returns direct children only, in sibling order, including inactive ones.
        foreach(Transform child in t)
            children.Add(child);
        return children;
    }
	
	public static string CurrentPlatformName()
	{
		// This returns the same fixed name whatever the running platform.
		return "Android";
	}

    public static string RemoveClone(this string s)
    {
        // When the marker appears anywhere, the last seven characters (the length of "(Clone)")
        // are cut. For example, "Enemy(Clone)" becomes "Enemy".
        if(s.Contains("(Clone)"))
            return s.Remove(s.Length - 7);
        else
            return s;
    }
	
	public static int ParseInt(string value)
	{
		// Invariant parsing behaves the same on every device culture, and bad input throws.
		return int.Parse(value, NumberFormatInfo.InvariantInfo);
	}
	
	public static float ParseFloat(string value)
	{
		// The dot is always the decimal separator, so "2.5" gives 2.5 even where the local
		// separator is a comma.
		return float.Parse(value, NumberFormatInfo.InvariantInfo);
	}
}
