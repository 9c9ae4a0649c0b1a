/*
 * Connects components across scenes for the intro and ending cinematics. Each instance flags the
 * roles it plays, and Awake publishes it into the matching static slot. The initializer holds the
 * cinematic targets. The intro caller waits for the static runIntro flag, then moves its first
 * child onto the transport ship and copies its sprites into the initializer's image holders. The
 * ending caller hands its child and warp over to the escape pod side. CullScene destroys the
 * objects listed on the initializer and the scene destroyer, unloads unused assets and adds the
 * ending images scene.
 */
using Station.Level.Intro;
using UnityEngine;
using UnityEngine.UI;

public class StreamIntroEnd : MonoBehaviour
{ 
    public bool                    isInitializer;
    public static StreamIntroEnd   intializerReferences;

    public bool                    isSceneDestroyer;
    public static StreamIntroEnd   destroyEnvironment;

    public bool                    isIntroWarpCaller;
    public static StreamIntroEnd   warpCaller;

    public bool                    isEndCaller;
    public static StreamIntroEnd   endCaller;

    public static bool             runIntro;


    public TransportShipSceneScript introCinematic;
    public GameObject               transportShip;

    public GameObject               cinematicCanvas;

    public Transform                escapePod;

    public StationExplosion         explosionSequence;

    public Image[]                  cinematicImageHolder;
    public Sprite[]                 cinematicImages;

    public GameObject[]             destroySceneObjects;

    public WarpImageSequence        endWarp;

    void Awake()
    {
        if( isInitializer ) intializerReferences = this;
        if( isSceneDestroyer ) destroyEnvironment = this;

        if( isIntroWarpCaller )
        {
            warpCaller = this;
            // Clearing the flag here discards any earlier request, so the intro starts only when
            // runIntro is set after this caller wakes.
            runIntro   = false;
        }

        if( isEndCaller ) endCaller = this;
    }
    /// <summary>
    /// The setup methods dereference intializerReferences, so an initializer instance must already
    /// have awoken.
    /// </summary>
    void Start()
    {
        if( isIntroWarpCaller ) StartCoroutine( SetupIntro() );
        if( isEndCaller       ) SetupEnding   ();
    }

    public void ScaleOpacity()
    {
        StartCoroutine( WarpOpacity() );
    }

    public System.Collections.IEnumerator WarpOpacity()
    {

        float timer = 0;
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();

        endWarp.opacity = 0;
        
        // Fades opacity linearly from 0 to 1 over seven seconds of unscaled time, so the fade
        // still runs when timeScale is zero. For example, 3.5 seconds in, opacity is 0.5. The
        // final assignment pins it to exactly 1.
        while(timer < 7f )
        {
            endWarp.opacity = timer / 7f;

            timer += Time.unscaledDeltaTime;

            yield return waitEnd;
        }

        endWarp.opacity = 1;
    }

    public System.Collections.IEnumerator SetupIntro()
    {
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();

        while( !runIntro )
        {
            yield return waitEnd;
        }

        // The flag is consumed so it does not stay set after this run.
        runIntro = false;

        // Both cinematic fields receive the same WarpImageSequence from this object's first child.
        intializerReferences.introCinematic.warpImages = gameObject.transform.GetChild( 0 ).gameObject.GetComponent<WarpImageSequence>();
        intializerReferences.introCinematic.m_movieScreen = gameObject.transform.GetChild( 0 ).gameObject.GetComponent<WarpImageSequence>();


        // Reparenting comes after the lookups, because once the child is moved, GetChild(0) would
        // no longer find it here.
        transform.GetChild( 0 ).transform.parent     = intializerReferences.transportShip.transform;

        // The loop is bounded by this object's sprite count, so the initializer's holder array
        // must be at least as long.
        for( int i = 0; i < cinematicImages.Length; i++ )
        {
            intializerReferences.cinematicImageHolder[i].sprite = cinematicImages [i];
        }
    }

    public void SetupEnding()
    {
        intializerReferences.explosionSequence.warpImages = transform.GetChild( 0 ).gameObject.GetComponent<WarpImageSequence>();
        transform.GetChild( 0 ).transform.parent     = intializerReferences.escapePod;
        // WarpOpacity uses the endWarp of the instance it runs on, so this hand-off lets the
        // initializer fade this caller's warp.
        intializerReferences.endWarp = endWarp;
    }

    public static void CullScene()
    {
        for( int i = 0; i < intializerReferences.destroySceneObjects.Length; i++ )
        {
            Destroy( intializerReferences.destroySceneObjects[i] );
        }

        for( int i = 0; i < destroyEnvironment.destroySceneObjects.Length; i++ )
        {
            Destroy( destroyEnvironment.destroySceneObjects[i] );
        }

        Resources.UnloadUnusedAssets();

        // Additive mode keeps the scenes already open instead of replacing them.
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( "EndingImages", UnityEngine.SceneManagement.LoadSceneMode.Additive );
    }
}
