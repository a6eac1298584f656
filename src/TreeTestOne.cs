/*
 * Start builds a TreeBranchTwo. Its reachOutTwo builds a TreeBranchOne, whose reachOut calls
 * touchSky, and touchSky prints a line.
 */
using UnityEngine;

public class TreeTestOne : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        TreeBranchTwo treeload = new TreeBranchTwo();
        treeload.reachOutTwo();
    }
}
public class TreeBranchOne : MonoBehaviour
{
    void touchSky()
    {
        print("i touched the sky bro");
    }
    public void reachOut()
    {
        touchSky();
    }
}
public class TreeBranchTwo : MonoBehaviour
{
    public void reachOutTwo()
    {
        TreeBranchOne bye = new TreeBranchOne();
        bye.reachOut();
    }
}
