/*
 * Reuses the object tagged "Talon" if one exists, otherwise instantiates talonPrefab, and then
 * calls OpenScene on its TalonObject.
 */
using UnityEngine;

public class ConjureTalon : MonoBehaviour
{
    public GameObject talonPrefab;    
    
    void Start()
    {
        GameObject talonObj = GameObject.FindWithTag("Talon");
        if (talonObj == null)
        {
            talonObj = Instantiate(talonPrefab);
        }
        talonObj.GetComponent<TalonObject>().OpenScene();
    }

}
