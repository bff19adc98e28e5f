/*
 * Captures the whole screen as a PNG and writes it to the stream in f when share starts the
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

[System.Serializable]
public class ScreenShotOption
{
	public string name;
	public int width;
	public int height;
}

public class ScreenShotSystem : MonoBehaviour
{
	public ScreenShotOption[] options;

	bool mode;
	FileStream f;
	int i = -1;

	void Start()
	{

	}

	void Update()
	{

	}

	IEnumerator TakeScreenshot() 
	{
		// Waiting for the end of the frame ensures rendering is finished before ReadPixels copies
		// the back buffer.
		yield return new WaitForEndOfFrame ();

		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();

		byte[] screenshot = tex.EncodeToPNG();
		f.Write (screenshot, 0, screenshot.Length);
		// The stream is closed after one write, so each capture needs a newly opened stream.
		f.Close ();
	}

	void share()
	{
		StartCoroutine (TakeScreenshot ());
	}
}
