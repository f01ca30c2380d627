/*
 * Pools a roadblock. Setup spawns a police car at each marker, strips its front lights and
 * Scorable, caches the child renderers, rigidbodies and audio sources, then hides everything and
 * disables itself. Setup must run before Show. Show moves the roadblock into place and starts the
 * sirens. Update calls Die once the player, or the ragdoll while crashing, is more than 200 units
 * past it on z. Reserve marks it as claimed, and Die clears both flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadBlock : MonoBehaviour {

    bool alive = false;
    bool reserved = false;
    Motorcycle player;

    List<Scorable> scorableList;
    List<PoliceCar> policeCarList;

    public Transform policeCarsTransform;

    //new stuff for entering and exiting
    protected List<Renderer> childRenderers;
    protected List<Rigidbody> childRigdibodies;
    protected List<AudioSource> childAudioSources;

    public void Setup () {
        scorableList = new List<Scorable>();
        policeCarList = new List<PoliceCar>();
        
        // Collected before the police cars spawn, so their Scorables are not in the list. The true
        // argument includes inactive children.
        Scorable[] allScorablesInTransform = gameObject.GetComponentsInChildren<Scorable>(true);
        for( int x=0; x<allScorablesInTransform.Length; x++ ) {
            scorableList.Add( allScorablesInTransform[x] );
        }

        foreach( Transform marker in policeCarsTransform ) {
            PoliceCar policeCar = (Instantiate(SingletonScript<SpawnManager>.i.policePrefab, marker.transform.position, marker.transform.rotation)) as PoliceCar;
            policeCar.transform.parent = transform;
            policeCar.transform.localScale = marker.transform.localScale;
            if(policeCar.frontLights!= null){
                Destroy(policeCar.frontLights);
            }
            Destroy(policeCar.GetComponent<Scorable>());
            policeCarList.Add(policeCar);
        }
        
        // Cached after spawning so the police cars' components are included. Unity's Destroy takes
        // effect at the end of the frame, so destroyed components can still be cached here;
        // SetVisibility skips entries that have since become null.
        childRenderers = new List<Renderer>( GetComponentsInChildren<Renderer>(true) );
        childRigdibodies = new List<Rigidbody>( GetComponentsInChildren<Rigidbody>(true) );
        childAudioSources = new List<AudioSource>( GetComponentsInChildren<AudioSource>(true) );
        
        SetVisibility( transform, false );

        for( int x=0; x<scorableList.Count; x++ ) {
            scorableList[x].Reset();
        }
        enabled = false;
    }
    
    void Start () {
		player = SingletonScript<MotorcycleManager>.i.Player;
	}
    
    public void Show ( Vector3 pos )  {

        SetVisibility( transform, true );
        
        transform.position = pos;
        enabled = true;
        alive = true;
        for (int i = 0; i < policeCarList.Count; i++)
        {
            policeCarList[i].PlaySirens();
        }
    }
    
    public bool IsAlive () {
        return alive;
    }

    /// <summary>
    /// Hiding makes rigidbodies kinematic and non-colliding and stops audio. Showing reverses this
    /// and restarts audio.
    /// </summary>
    void SetVisibility ( Transform trans, bool visible ) {
        for( int x=0; x<childRenderers.Count; x++ ) {
            if( childRenderers[x] == null ) continue;
            childRenderers[x].enabled = visible;
        }

        for( int x=0; x<childRigdibodies.Count; x++ ) {
            if( childRigdibodies[x] == null ) continue;
            childRigdibodies[x].detectCollisions = visible;
            childRigdibodies[x].isKinematic = !visible;
        }
        
        for( int x=0; x<childAudioSources.Count; x++ ) {
            if( childAudioSources[x] == null ) continue;
            if( visible ) {
                childAudioSources[x].Play();
            }
            else {
                childAudioSources[x].Stop();
            }
        }
    }
    
    void Update () {
        if( !alive ) {
            return;
        }
        if ( player == null ) {
            Die ();
            return;
        }
        float playerZ = player.transform.position.z;
        if (SingletonScript<GameManager>.i.GameState == GameState.Crashing && player.RiderRagdoll != null) {
            playerZ = player.RiderRagdoll.body.transform.position.z;
        }
        // A block at z 1000 dies when the player reaches z 1201, since 201 is above 200. Blocks
        // still ahead give a negative difference and stay.
        if ( player == null || playerZ - transform.position.z > 200 ) {
            Die ();
            return;
        }
	}
    
    //force removal
    void Die () {
        alive = false;
        reserved = false;
        SetVisibility( transform, false );
        
        for( int x=0; x<scorableList.Count; x++ ) {
            scorableList[x].Reset();
        }
        StopAllCoroutines();
        enabled = false;
   }

    public bool IsReserved () {
        return reserved;
    }
    
    public void Reserve () {
        reserved = true;
    }
    
    void OnDestroy () {
        Destroy( gameObject );
    }
}
