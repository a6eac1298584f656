/*
 * On start, subFunction1 runs once for each entry in theData. Each run joins all the entries, each
 * followed by a space, into a local string.
 */
using UnityEngine;

namespace UnitNamespace
{
    public class UnitTest1 : MonoBehaviour
    {
        public string[] theData = {"Cylemex", "Was", "Here", "And", "Now", "Is", "Still", "Here"};
        // Start is called before the first frame update
        void Start()
        {
            foreach( string s in theData)
            {
                subFunction1(s);
            }
        }

        void subFunction1(string whatWord)
        {
            string tester = "";

            for(int i = 0; i < theData.Length; i++)
            {
                tester += theData[i] + " ";
            }
        }


    }
}
