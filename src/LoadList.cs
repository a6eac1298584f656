/*
 * Fetches a comma-separated menu from the server when the scene starts and builds one itemPrefab
 * button per entry under parentTransform. Each entry is a URL, a space and a description. On
 * success showMe is activated and hideMe hidden; on failure the error text is kept in listData and
 * the menus stay as they were.
 */
using System.Collections;
using UnityEngine.Networking;
using UnityEngine;

public class LoadList : MonoBehaviour {
    public string listURL = "/talon/list.php";
    public GameObject showMe;
    public GameObject hideMe;


    public string listData = "";
    public GameObject itemPrefab;
    public Transform parentTransform;

    void Start()
    {
        // In the editor listURL is set back to its default path, replacing any inspector value.
        if (Application.isEditor)
        {
            listURL = "/talon/list.php";
        }
            LoadMainList();
    }

    void LoadMainList()
    {
        StartCoroutine(GetList());
    }

    IEnumerator GetList()
    {
        //try to send:
        UnityWebRequest www = UnityWebRequest.Get(listURL);
        yield return www.Send();


        if (www.isNetworkError || www.isHttpError)
        {
            listData = www.error;
            print("error received: " + listData + " for " + listURL);
        } 
        else
        {

            //Show results as text
            listData = www.downloadHandler.text;
            print("list received: " + listData);

           

            //show the new menu
            showMe.SetActive(true);
            hideMe.SetActive(false);

            char[] delimiterChars = { ',' };

            //make buttons for each 
            string[] lines = listData.Split(delimiterChars);
            for (var i = 0; i < lines.Length; i++)
            {
                // Split at the first space: 'a.txt First file' gives URL 'a.txt' and description
                // 'First file'; entries without a space make no button.
                int space = lines[i].IndexOf(' ');
                if (space != -1)
                {
                    string description = lines[i].Substring(space + 1);

                    GameObject thisItem = Instantiate(itemPrefab);
                    // Passing false keeps the prefab's local layout instead of its world position.
                    thisItem.transform.SetParent(parentTransform, false);

                    ItemController thisItemC = thisItem.GetComponent<ItemController>();

                    //set the title
                    thisItemC.description.text = description;
                    thisItemC.itemURL = lines[i].Substring(0, space);
                }
                
            }

        }
        www.Dispose();
        
    }
    
}
