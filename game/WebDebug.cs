/*
 * Passes debug text to JavaScript in the hosting web page.
 */
using UnityEngine;
using System;

[Serializable]
public class WebDebug 
{
    public WebDebug()
    {
    }

	public static void Log(string what)
	{
        // The page needs a SayHello function to receive the text.
        Application.ExternalCall("SayHello", what);	
	}
}
