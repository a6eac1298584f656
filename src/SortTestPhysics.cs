/*
 * Arranges the objects in fmos around the first one, which is pinned at the origin. The rest are
 * first parked high above; then each is sent in from a point on a ring and stopped just outside
 * whatever a sphere cast hits on slayerMask. goNow is a second layout that packs the objects in
 * rows along x and starts a new z row once maxAccumulationSize is passed. Start schedules sortNow.
 */
using UnityEngine;

public class SortTestPhysics : MonoBehaviour
{
    
    public FileMasterObject[] fmos;
    public LayerMask slayerMask;
    public float maxAccumulationSize = 400f;

    private void Start()
    {
        // Invoke looks the method up by its string name, so renaming sortNow silently stops the
        // call.
        Invoke("sortNow", 0.4f);
    }

    void sortNow()
    {
        float spreadNum = 4f;
        float step = (Mathf.PI / spreadNum);
        float ticker = 0f;
        float xSpread = 100f;

        GameObject[] allDisks = GameObject.FindGameObjectsWithTag("Disk");
        Vector3 centerPointX = Vector3.zero;

        fmos[0].transform.position = Vector3.zero;

       for(int i = 1; i < (fmos.Length); i++)
        {
            // Parked objects sit far above the y = 0 plane that the casts sweep.
            fmos[i].transform.position = new Vector3(0, 1000, 0);
        }

        for(int i = 1; i < (fmos.Length); i+=1)
        {
            // startAt lies xSpread (100) units from the centre along (sin ticker, 0, cos ticker).
            // The cast runs back toward the centre for at most that distance.
            Vector3 startAt = centerPointX + (xSpread * new Vector3(Mathf.Sin(ticker), 0f, Mathf.Cos(ticker)));
            // The cast radius is the object's x scale, but never less than 4.
            float castRadius = Mathf.Max(4f, fmos[i].transform.localScale.x);
            RaycastHit hitInfo;
            bool gotHit = Physics.SphereCast(startAt, castRadius, centerPointX - startAt, out hitInfo, xSpread, slayerMask);

            Debug.DrawLine(startAt, centerPointX, Color.red, 5f);

            if(gotHit)
            {
                // The hit point is pushed two radii outward along the same ring direction and then
                // flattened to y = 0.
                Vector3 calcPos = hitInfo.point = hitInfo.point + (castRadius * 2f * new Vector3(Mathf.Sin(ticker), 0f, Mathf.Cos(ticker)));
                calcPos.y = 0f;
                fmos[i].transform.position = calcPos; 

                Debug.DrawLine(calcPos, hitInfo.point, Color.red, 5f);
            }
            else
            {
                // A miss leaves the object at its ring point.
                fmos[i].transform.position = startAt;
            }

            ticker += step;
           // After the first pass, step becomes PI plus i/4 rounded. ticker goes 0, then PI/4,
           // then PI/4 + PI, because i = 1 gives Round(0.25) = 0.
           step = Mathf.PI + Mathf.Round(i / spreadNum);
        }
    }
    void goNow()
    {
        float processingSize = 0f;
        // Rows run from -maxAccumulationSize/2 (-200 by default). Each object moves indent on by
        // its x scale plus gap.
        float indent = -(maxAccumulationSize / 2f);
        float zDistance = 0f;
        int comps = 0;
        float gap = 0.3f;
        float pancakeLevel = 0f; 

        processingSize = fmos[0].transform.localScale.x;

        for(int i = 0; i < fmos.Length; i++)
        {
            float forward = indent + processingSize + gap;
            Component fmo = fmos[i];
            processingSize = fmo.transform.localScale.x;
            fmo.transform.position = new Vector3(forward, pancakeLevel, zDistance + processingSize+gap);
            indent += processingSize + gap; 
            comps++;
            // Once indent passes +maxAccumulationSize/2, the row wraps: x resets and z moves back
            // by the last object's size plus gap.
            if(indent > maxAccumulationSize/2f)
            {
                indent = -(maxAccumulationSize/2f);
                comps = 0;
                zDistance += processingSize + gap;
                processingSize = 0f;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
