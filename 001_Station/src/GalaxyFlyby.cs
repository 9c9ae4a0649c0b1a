/*
 * Spawns galaxy objects into a fixed array of slots that a cursor walks through. An empty slot
 * gets a mesh object with a newly seeded procedural material and a Galaxy mover, placed inactive
 * at the spawn point. A slot whose galaxy reports done gets a new seed and is moved back to the
 * spawn point. The cursor activates the slot and advances only after MinSpawnTime has passed and
 * the texture rebuild has finished, and it wraps to zero at the end of the array.
 */
using UnityEngine;

public class GalaxyFlyby : MonoBehaviour {
    public float MinSpawnTime = 0.2f;
    public int maxGalaxies = 60;
    public float lifeDistance;
    float time;
    public bool spawning = true;
    public int current;
    public ProceduralMaterial galaxyMat;
    GameObject[] galaxies;
    public Mesh mesh;
    public Vector3 spawnPoint;
    public Vector3 velocity;

    // Use this for initialization
    void Start()
    {
        time = Time.deltaTime;
        galaxies = new GameObject[maxGalaxies];
    }

    // Update is called once per frame
    void Update()
    {
        if (!spawning)
            return;
        time += Time.deltaTime;

        // Unity's object check is false both for a slot that was never filled and for one whose
        // object has been destroyed.
        if (!galaxies[current])
        {
            galaxies[current] = new GameObject();
            MeshRenderer mr = galaxies[current].AddComponent<MeshRenderer>();
            mr.material = galaxyMat;
            ProceduralMaterial pm = (ProceduralMaterial)mr.material;
            pm.SetProceduralFloat("$randomseed", Random.Range(0f, 10000f));
            pm.RebuildTextures();
            galaxies[current].AddComponent<MeshFilter>().mesh = mesh;
            galaxies[current].SetActive(false);
            galaxies[current].transform.SetParent(transform);
            galaxies[current].AddComponent<Galaxy>().velocity = velocity;
            galaxies[current].GetComponent<Galaxy>().lifeDistance = lifeDistance;
            galaxies[current].transform.localPosition = spawnPoint;
        }
        else
        {
            //swap
            if (galaxies[current].GetComponent<Galaxy>().done)
            {
                //get reference to galaxy material
                galaxies[current].GetComponent<Galaxy>().done = false;
                MeshRenderer mr = galaxies[current].GetComponent<MeshRenderer>();
                ProceduralMaterial pm = (ProceduralMaterial)mr.material;
                pm.SetProceduralFloat("$randomseed", Random.Range(0f, 10000f));
                pm.RebuildTextures();
                galaxies[current].SetActive(false);
                galaxies[current].transform.localPosition = spawnPoint;
            }
        }

        // Returning here leaves the cursor on the same slot, so the next frame checks it again
        // instead of moving on while its texture is still building.
        if ((time < MinSpawnTime) || ((galaxies[current].GetComponent<MeshRenderer>().material as ProceduralMaterial).isProcessing)) return;
        galaxies[current].SetActive(true);
        time = 0f;
        current++;
        if (current >= galaxies.Length)
            current = 0;
    }
}
