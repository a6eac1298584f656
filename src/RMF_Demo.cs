using UnityEngine;

public class RMF_Demo : MonoBehaviour 
{
    public ParticleSystem ps;
    public RMF_RadialMenu rm;
	void Start()
	{
	}
	
	void Update()
	{
		//Lets be a bit fancier, and add a toggle button for the selection follower (at runtime!)
		if (Input.GetKeyDown(KeyCode.S) && rm.useLazySelection) 
		{
			// Toggling only works with lazy selection; the container's visibility follows the
			// flag.
			rm.useSelectionFollower = !rm.useSelectionFollower;
			rm.selectionFollowerContainer.gameObject.SetActive(rm.useSelectionFollower);
		}
		
		//Lets also add the SceneSwitching so we can easily switch between Demo / Tutorial
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			// Keys 1 and 2 load scenes by build index 0 and 1.
			Application.LoadLevel(0);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			Application.LoadLevel(1);
		}
	}

    public void emitButton(int count){
        ps.Emit(count);
    }
}
