/*
 * Spawns a confetti particle system on a leaf bone of Skeleton at start, plays it on Hey, and
 * forwards Pulse to the PulseAnimationTrigger on this object.
 */
using UnityEngine;

public class Trumpet : MonoBehaviour
{
    public Transform LookAtTarget; 
    private Vector3 _initialRotation;
    private ParticleSystem _confettis;
    public GameObject ConfettiPrefab;
    public Transform Skeleton;
    
    public void Pulse()
    {
        this.gameObject.GetComponent<PulseAnimationTrigger>().Pulse(); 
    }
    
    // Start is called before the first frame update
    private void Start()
    {
        if(LookAtTarget) _initialRotation = LookAtTarget.transform.localEulerAngles;
        
        Transform root =  Skeleton.GetChild(1);
        // Descends through first children until reaching a leaf bone; Skeleton needs at least two
        // children, or GetChild(1) throws.
        while (root.childCount > 0 )
        {
            root = root.GetChild(0);
        }

        if (root != null)
        {
            _confettis = Instantiate(ConfettiPrefab, root).GetComponent<ParticleSystem>();
        }
    }

    public void Hey()
    {
        // Does nothing until Start has created the confetti.
        if (_confettis != null)
        {
            _confettis.Play();
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (LookAtTarget != null)
        {
        }
    }
}
