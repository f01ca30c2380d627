/*
 * Each late update, restores the material color captured in Awake if it has changed.
 */
using UnityEngine;

public class ForceColor : MonoBehaviour
{
	Color col;
	Material mat;

	void Awake()
	{
		mat = GetComponent<Renderer>().material;
		col = mat.color;
	}

	void LateUpdate()
	{
		if(mat.color != col)
			mat.color = col;
	}
}
