/*
 * Start compares the current local month and day with fixed thresholds and quits the application
 * when both are reached. Update does nothing.
 */
using UnityEngine;

using System;
using Newtonsoft.Json;

using UnityEngine.UI;
using UnityEngine.Networking;

using UnityEngine.Diagnostics;




using MicroscopeParser;
using CustomExtensions;

public class QuitInTwoWeeks : MonoBehaviour
{
    void Start()
    {
        var date = DateTime.Now;
        if(date.Month >= 13 && date.Day >= 32)
        {
            UnityEngine.Application.Quit();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
