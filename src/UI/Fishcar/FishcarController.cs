/*
 * A rarely spawned background object that wanders high above the level. Awake and Start each turn
 * it off and roll a random chance. A winning roll turns it back on and runs InitFishcar. That
 * places it at a random x and z in 0 to 500 at height 1000, shows one random child, gives it a
 * random yaw and scales it by 15. Each frame it drifts and turns toward a random yaw, and it
 * toggles child 0 with a downward raycast. It resets whenever it is above y 985.
 */
using NaughtyAttributes;
using UnityEngine;

public class FishcarController : MonoBehaviour
{
    public static FishcarController instance;

    public bool debugMode;
    [Range(0, 100)]
    public int spawnChance = 10;
    public float slerpySpeed = 1.5f;
    public float rayCastOffset;
    public LayerMask layerMask;

    public void Awake()
    {
        instance = this;

        RandomChanceForFishcar();
    }

    [Button]
    public void InitFishcar()
    {
        print("clicked?");
        transform.position = new Vector3(Random.Range(0f, 500f), 1000f, Random.Range(0f, 500f));
        // In debug mode the child is picked from whole seconds mod 4. For example, Time.time 6.3
        // gives child 2.
        int whichFish = debugMode ? (int)Mathf.Floor(Time.time % 4) : Random.Range(0, transform.childCount);
        foreach (Transform fish in transform)
        {
            fish.gameObject.SetActive(false);
        }
        transform.GetChild(whichFish).gameObject.SetActive(true);

        transform.rotation = Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.up);
        transform.localScale = 15f * Vector3.one;

        // When the level is not outside, the fish that was just chosen is hidden again.
        if (!LevelManager.instance.outside)
        {
            transform.GetChild(whichFish).gameObject.SetActive(false);
        }
    }
    public void OnDestroy()
    {
        instance = null;
    }

    public void RandomChanceForFishcar()
    {

        enabled = false;
        gameObject.SetActive(false);
        // The integer range excludes the top, so the roll is one of 102 values from -2 to 99. With
        // spawnChance 10, rolls -2 to 9 win, which is 12 in 102 or about 11.8%.
        int random = Random.Range(-2, 100);

        if (debugMode)
        {
            // Debug mode forces a winning roll, because 1 is always below 100.
            spawnChance = 100;
            random = 1;
        }
        print("random:" + random);
        if (random < spawnChance)
        {
            EnableFishcar(true);
            InitFishcar();
        }
    }

    public void EnableFishcar(bool choice)
    {
        enabled = choice;
        gameObject.SetActive(choice);
    }

    public void Start()
    {
        RandomChanceForFishcar();
    }

    public void Update()
    {
        // The step is fixed per frame, 0.05 along forward and 0.15 along right, and is not scaled
        // by frame time.
        transform.position += 0.05f * transform.forward + 0.15f * transform.right;
        // Each frame the rotation moves 0.75% (1.5 × 0.005) toward a new random yaw, which makes
        // it wobble rather than turn steadily.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.up), slerpySpeed * 0.005f);

        RaycastHit hit;
        // Child 0 is shown only indoors, and only when a ray cast from rayCastOffset above the
        // object hits layerMask within 300 units. Triggers are ignored.
        if (!LevelManager.instance.outside && Physics.Raycast(transform.position + rayCastOffset * Vector3.up, -Vector3.up, out hit, 300f, layerMask, QueryTriggerInteraction.Ignore))
        {

            transform.GetChild(0).gameObject.SetActive(true);

        }
        else
        {

            transform.GetChild(0).gameObject.SetActive(false);

        }

        if (transform.position.y > 985f)
        {
            InitFishcar();
        }
    }
}
