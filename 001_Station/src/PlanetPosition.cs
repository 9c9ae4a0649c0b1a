/*
 * Places an earth model and a light source in the layout for act 2 or act 3 when the player enters
 * a trigger. Index 0 of the position arrays is the act 2 layout and index 1 is the act 3 layout.
 * The static setAct2 and setAct3 flags are shared by all instances, so each act's layout is
 * applied by the first matching trigger and later triggers skip it. ChangePlanet reapplies
 * whichever act was reached last, preferring act 3, and FinalPlanetView forces the act 3 layout
 * directly.
 */
using UnityEngine;

public class PlanetPosition : MonoBehaviour
{


    public GameObject earth;
    public GameObject lightSource;
    public GameObject[] lightPositions;
    public GameObject[] sunPositions;
    public GameObject[] earthPositions;
    public Material unlitEarth;
    public GameObject earthGround;
    public bool isAct2;
    public bool isAct3;
    /// <summary>
    /// Static and shared: true means that act's layout has not been applied yet; false makes
    /// ChangePlanet reapply it.
    /// </summary>
    public static bool setAct2 = true;
    public static bool setAct3 = true;

    void Awake ()
    {
        // Statics outlive the scene, so they are reset to true each time an instance wakes.
        setAct2 = true;
        setAct3 = true;
    }

    void OnTriggerEnter (Collider collide)
    {
        if (collide.gameObject.CompareTag ("Player"))
        {
            // isAct2 and isAct3 mark which act this trigger belongs to; a trigger with both set
            // applies act 2 and then act 3.
            if (isAct2 && setAct2)
            {
                setAct2 = false;
                earth.transform.position = earthPositions[0].transform.position;
                earth.transform.rotation = earthPositions[0].transform.rotation;
                lightSource.transform.position = lightPositions[0].transform.position;
                lightSource.transform.rotation = lightPositions[0].transform.rotation;
                lightSource.GetComponent<Light>().intensity = 1.2f;
                lightSource.SetActive(true);
            }
            if (isAct3 && setAct3)
            {
                setAct3 = false;
                earth.SetActive(true);
                earth.transform.position = earthPositions[1].transform.position;
                earth.transform.rotation = earthPositions[1].transform.rotation;
                lightSource.transform.position = lightPositions[1].transform.position;
                lightSource.transform.rotation = lightPositions[1].transform.rotation;
                lightSource.SetActive(true);
                // The ground switches to the unlit earth material only in the act 3 layout.
                earthGround.GetComponent<Renderer>().material = unlitEarth;
            }
        }
    }

    public void FinalPlanetView()
    {
        // Clearing setAct3 stops any act 3 trigger from reapplying the layout and makes
        // ChangePlanet pick act 3.
        setAct3 = false;
        earth.SetActive(true);
        earth.transform.position = earthPositions[1].transform.position;
        earth.transform.rotation = earthPositions[1].transform.rotation;
        lightSource.GetComponent<Light>().intensity = 1.1f;
        lightSource.transform.position = lightPositions[1].transform.position;
        lightSource.transform.rotation = lightPositions[1].transform.rotation;
        lightSource.SetActive(true);
        earthGround.GetComponent<Renderer>().material = unlitEarth;
    }

    public void ChangePlanet ()
    {
        // Act 3 is checked first, so when both flags are cleared the act 3 layout wins.
        if (!setAct3)
        {
            earth.SetActive (true);
            earth.transform.position = earthPositions[1].transform.position;
            earth.transform.rotation = earthPositions[1].transform.rotation;
            lightSource.transform.position = lightPositions[1].transform.position;
            lightSource.transform.rotation = lightPositions[1].transform.rotation;
            lightSource.GetComponent<Light>().intensity = 1.1f;
            lightSource.SetActive (true);
            earthGround.GetComponent<Renderer>().material = unlitEarth;
        }
        else if (!setAct2)
        {
            earth.transform.position = earthPositions[0].transform.position;
            earth.transform.rotation = earthPositions[0].transform.rotation;
            lightSource.transform.position = lightPositions[0].transform.position;
            lightSource.transform.rotation = lightPositions[0].transform.rotation;
            lightSource.SetActive(true);
        }
    }
}
