/*
 * Component with no behavior that only holds one inspector-assigned AudioCrumb for earning.
 */
using UnityEngine;


public class AarkiBalanceManager : MonoBehaviour
{
	public AudioCrumb earnCrumb;
}
