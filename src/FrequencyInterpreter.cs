/*
 * Each frame, sums the SpectrumData bins between two frequencies into its Value and raises its
 * MaxValue to the highest sum seen.
 */
using UnityEngine;

public class FrequencyInterpreter : MonoBehaviour
{
	public float LowFrequency 	= 60;
	public float HighFrequency 	= 5000;

	private float fLow;
	private float fHigh;
	private int n1, n2;

	private float fMax = 250;	
	
	public SpectrumData SpectrumData;
	
	void Start ()
  {
	  if(SpectrumData == null)
		  return;
    
	  fLow = Mathf.Clamp(LowFrequency, 20.0f, fMax);
	  fHigh = Mathf.Clamp(HighFrequency, fLow, fMax);
	  
		// Frequencies map to bins as f·nSamples/fMax. With the defaults, 60 becomes floor(245.76)
		// = 245, and 5000, clamped to 250, becomes bin 1024.
		n1 = (int)Mathf.Floor(fLow * SpectrumData.nSamples / fMax);
    	n2 = (int)Mathf.Floor(fHigh * SpectrumData.nSamples / fMax);
	}
	
	void Update()
	{
		if(SpectrumData == null)
			return;
		
		float total = 0;
		for (int i = n1; i <= n2; i++)
		{
			total += SpectrumData.freqData[i];
		}
		SpectrumData.Value = total;
        SpectrumData.MaxValue = Mathf.Max(SpectrumData.Value, SpectrumData.MaxValue);
	}
}
