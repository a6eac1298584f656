using UnityEngine;

public class TestMe : MonoBehaviour
{

        /*
        keep the bigger of the passed in and the stored hit count
        */
        void pushHitCountToParent(Transform me, int hitCount )
        {
          // The Transform must carry a Node. The stored hitCount never decreases.
          Node hitCountScript = me.gameObject.GetComponent<Node>();
          hitCountScript.hitCount = Mathf.Max( hitCount, hitCountScript.hitCount);
        }
}
