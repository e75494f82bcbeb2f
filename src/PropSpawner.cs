/*
 * Decorates free areas on top of the stack: it listens to GameManager's PropSpaceAvailable, picks
 * a prefab pool by the area's floored x and z size, or builds a procedural module of random props
 * on a floor when no pool matches, then scales the result up with iTween. Every spawned object is
 * kept in a list so OnReset can destroy it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropSpawner : MonoBehaviour
{
    public Vector3 initScale;
    public Vector3 finalScale;
    public float animTime;

    public GameObject[] modules_1x1, modules_2x1, modules_3x1,
        modules_1x2, modules_2x2, modules_3x2,
        modules_1x3, modules_2x3;

    public GameObject[] propsForProcedural;
    public GameObject FloorPrefab;

    List<GameObject> activePrefabs;

    private Vector3 _initScale = Vector3.zero;
    private Vector3 _finalScale = Vector3.one;
    private float _animTime = 0.8f;

    [HideInInspector]
    public enum AreaOrientation
    {
        ON_LEFT, ON_RIGHT
    }

    // Use this for initialization
    void Start()
    {
        activePrefabs = new List<GameObject>();
        // Relies on GameManager.instance, which GameManager sets in its Awake.
        GameManager.instance.PropSpaceAvailable.AddListener(SpawnProp);
        GameManager.instance.OnReset.AddListener(resetAll);
    }

    public void resetAll()
    {
        for (int i = (activePrefabs.Count-1); i > -1; i--)
        {
            Destroy(activePrefabs[i].gameObject);
        }
        activePrefabs.Clear();
    }

    void SpawnProp(GameObject area)
    {
        // Skips areas with zero scale or placed at the world origin.
        if(area.transform.localScale != Vector3.zero && area.transform.position != Vector3.zero)
        {
            GameObject module = SelectProp(area);
            if (module != null)
            {
                GameObject spawned = Instantiate(module, area.transform.position, Quaternion.identity);
                activePrefabs.Add(spawned);
                // Starts at _initScale and grows to _finalScale over _animTime in AnimateProp.
                spawned.transform.localScale = _initScale;

                AnimateProp(spawned, area);
            }
        }
    }

    GameObject SelectProp(GameObject area)
    {
        GameObject[] selectedPool = null;

        // Sizes are floored, so 2.9 x 1.4 picks modules_2x1, and an x of exactly 3 with z of 2 or
        // more picks modules_3x2.
        var sizeX = Mathf.Floor(area.transform.localScale.x);
        var sizeZ = Mathf.Floor(area.transform.localScale.z);

        if (sizeX == 3)
        {
            if(sizeZ >= 2)
            {
                selectedPool = modules_3x2;
            }
            else if(sizeZ >= 1)
            {
                selectedPool = modules_3x1;
            }
        }
        else if(sizeX >= 2)
        {
            if(sizeZ == 3)
            {
                selectedPool = modules_2x3;
            }
            else if(sizeZ >= 2)
            {
                selectedPool = modules_2x2;
            }
            else if (sizeZ >= 1)
            {
                selectedPool = modules_2x1;
            }
        }
        else if(sizeX >= 1)
        {
            if (sizeZ == 3)
            {
                selectedPool = modules_1x3;
            }
            else if (sizeZ >= 2)
            {
                selectedPool = modules_1x2;
            }
            else if (sizeZ >= 1)
            {
                selectedPool = modules_1x1;
            }
        }

        if (selectedPool != null)
        {
            return GetFromArray(selectedPool);
        }
        else
        {

            // A procedural module is added and animated here, and null is returned so SpawnProp
            // instantiates nothing more.
            GameObject procdural = SpawnProceduralModule(area);
            activePrefabs.Add(procdural);

            AnimateProp(procdural, area);

            return null;
        }
    }

    GameObject GetFromArray(GameObject[] modules)
    {
        var id = UnityEngine.Random.Range(0, modules.Length);
        return modules[id];
    }

    GameObject SpawnProceduralModule(GameObject area)
    {
        float sizeX = area.transform.localScale.x;
        float sizeZ = area.transform.localScale.z;

        // Props land in the middle 60% of the area in x and z.
        float minXPos = area.transform.position.x - (sizeX * 0.6f) / 2f;
        float maxXPos = area.transform.position.x + (sizeX * 0.6f) / 2f;

        float minZPos = area.transform.position.z - (sizeZ * 0.6f) / 2f;
        float maxZPos = area.transform.position.z + (sizeZ * 0.6f) / 2f;

        // Prop count is floor(x * z) + 2, so a 0.5 x 0.8 area gets 2 props.
        int propsRegenerate = Mathf.FloorToInt((sizeX * sizeZ) + 2);

        GameObject module = new GameObject();
        module.name = "Procedural Module";
        module.transform.position = area.transform.position;


        for (int i = 0; i < propsRegenerate; i++)
        {
            var id = UnityEngine.Random.Range(0, propsForProcedural.Length);
            GameObject prop = Instantiate(propsForProcedural[id].gameObject, new Vector3(UnityEngine.Random.Range(minXPos, maxXPos),
                0, UnityEngine.Random.Range(minZPos, maxZPos)), Quaternion.identity);
            prop.transform.parent = module.transform;
            prop.transform.localPosition = new Vector3(prop.transform.localPosition.x, 0, prop.transform.localPosition.z);
        }

        GameObject floor = Instantiate(FloorPrefab, area.transform.position, FloorPrefab.transform.rotation);
        floor.transform.localScale = area.transform.localScale;
        floor.transform.parent = module.transform;
        floor.transform.localPosition = new Vector3(0, 0.02f, 0);
        floor.name = "Floor";

        // Module starts at zero scale; AnimateProp grows it.
        module.transform.localScale = Vector3.zero;

        return module;
    }

    void AnimateProp(GameObject prop, GameObject area)
    {
        iTween.ScaleTo(prop, iTween.Hash(
                "scale", _finalScale,
                "time", _animTime,
                "easetype", iTween.EaseType.easeInOutBack
            ));

        // Every animated object needs a child named Floor, or reading its gameObject throws.
        GameObject floor = prop.transform.Find("Floor").gameObject;

        iTween.ScaleTo(floor, iTween.Hash(
                "scale", new Vector3(area.transform.localScale.x, area.transform.localScale.z, 1),
                "time", _animTime / 2,
                "easetype", iTween.EaseType.easeInOutBack
            ));
    }
}
