/*
 * Each Space press adds copiesPerSpace − 1 copies of codeBlockPrefab under this transform, 99 by
 * default, because the loop starts at 1. Each copy sits 0.1 further right and lower than the one
 * before, and because xoff and yoff persist, the next press continues the same diagonal.
 */
using UnityEngine;

public class CodeDumpTest : MonoBehaviour
{


    public GameObject codeBlockPrefab;
    int counter;
    int copiesPerSpace = 100;
    public float xoff = 120;
    public float yoff = 120;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            for (int i = 1; i < copiesPerSpace; i++)
            {
                GameObject newCodeBlock = Instantiate(codeBlockPrefab, Vector3.zero, Quaternion.identity);
                xoff = xoff + 0.1f;
                yoff = yoff - 0.1f;
                counter++;
                newCodeBlock.transform.parent = transform;
                newCodeBlock.transform.position = new Vector3(xoff, yoff, 0);
                newCodeBlock.transform.localScale = new Vector3(1, 1, 1);
            }

            print("count is " + counter);
        }
    }


}
