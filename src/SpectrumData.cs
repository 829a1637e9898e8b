/*
 * Each frame, fills a 2048-entry spectrum from channel 0 of Audio. Each instance registers itself
 * by GameObject name in a static dictionary, and FrequencyInterpreter writes Value and MaxValue
 * into it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpectrumData : MonoBehaviour {

	public AudioSource Audio;
	public float Value;
	public float MaxValue;
	
	float[] _freqData = new float[2048];

	int _nSamples = 1024;
        
    public static Dictionary<string, SpectrumData> dictionary = new Dictionary<string, SpectrumData>();
    
    public float[] freqData { get { return _freqData; }}
    public int nSamples { get { return _nSamples; }}

    public float ratio
    {
        // Stays 0 until a nonzero maximum has been recorded, which avoids dividing by zero.
        get { return MaxValue == 0.0f ? 0.0f : Value / MaxValue; } 
    }
        
	void Start()
	{
        // Dictionary.Add throws if another registered object already has the same name.
        dictionary.Add(gameObject.name, this);
	}

	void OnDestroy()
	{
		dictionary.Remove(gameObject.name);
	}

	void Update()
	{
		if(Audio != null) {
			Audio.GetSpectrumData(freqData, 0, FFTWindow.BlackmanHarris);
		}
	}
}
