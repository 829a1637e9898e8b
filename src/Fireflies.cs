/*
 * Spawns groups of firefly prefabs in an arc in front of the main manager, assigns their gradients
 * in rotation, and records each FirefliesMotion in _fireflies for later group calls. Every
 * CreateFireflies call also fires a confetti burst and hits the rosace, scaled by the time since
 * the previous call. Deactivating or turning off empties the record, so later group calls reach
 * only fireflies created afterwards.
 */
using UnityEngine;

public class Fireflies : MusicFollower {

    public GameObject PrefabInstance;
    public Gradient[] FireflyGradientColors;

    private FirefliesMotion[] _fireflies = new FirefliesMotion[0];

    private float _timeOfLastInstantiation;
    private int _colorIndex;
    void Start () {

        MusicFollower_Start();
        // Group -1 at start gives a fixed set of four looping, prewarmed fireflies at distance 4.
        CreateFireflies(-1, true, true);

    }

    public void CreateFireflies(int GroupValue, bool loop, bool prewarm)
    {
        // The fixed-time gap since the last call sets both the group size and the burst strength.
        float timeFromLast = Time.fixedTime - _timeOfLastInstantiation;
        _timeOfLastInstantiation = Time.fixedTime;

        // Only group values below 1 create fireflies; larger values just run the burst and hit
        // below.
        if (GroupValue < 1)
        {
            GameObject container = new GameObject("Group (" + GroupValue + ")");
            container.transform.parent = this.transform;
            container.transform.position = MainManager.Instance.transform.position;
            container.transform.rotation = MainManager.Instance.transform.rotation;

            // Count grows with the gap between calls: 0.6 s gives 3 x 0.5 = 1.5, which rounds to
            // 2; 1.2 s or more gives 3; the 0.125 floor gives 0.375, which rounds to 0.
            float fireflyCount = Mathf.Round(3f * Mathf.Clamp(timeFromLast / 1.2f, 0.125f, 1.0f));
            float distance = 3f + Random.value * 6f;

            if (GroupValue == -1)
            {
                fireflyCount = 4f;
                distance = 4f;
            }
            
            float angleInRadians = Mathf.PI / 3f + Random.value * Mathf.PI / 3f;

            // The arc spans 60 to 120 degrees centered on the container's forward axis, with a
            // step of arc/count, so the last firefly sits one step short of the right edge.
            float angle = angleInRadians / fireflyCount;

            float startAngle = - angleInRadians / 2f;

            for (int i = 0; i < fireflyCount; i++)
            {
                float a = startAngle + i * angle;

                Vector3 position = new Vector3(
                    distance * Mathf.Sin(a),
                    0,
                    distance * Mathf.Cos(a)
                );
                GameObject instance = GameObject.Instantiate(PrefabInstance);
                instance.transform.parent = container.transform;
                instance.transform.localPosition = position;
                // Initialize runs right after Instantiate, so group, colors and looping are set
                // before the firefly's own Start.
                instance.GetComponent<FirefliesMotion>().Initialize(GroupValue, FireflyGradientColors[_colorIndex], loop, prewarm);

                _colorIndex++;
                _colorIndex = _colorIndex % FireflyGradientColors.Length;

                // Grows the tracking array by one per firefly.
                System.Array.Resize(ref _fireflies, _fireflies.Length + 1);
                _fireflies[_fireflies.Length - 1] = instance.GetComponent<FirefliesMotion>();
            }
        }

        // Burst strength: a 0.5 s gap gives 0.2, and 2.5 s or more gives 1, with a floor of 0.125.
        float normalizedValue = Mathf.Clamp(timeFromLast / 2.5f, 0.125f, 1f);

        ConfettiGun.Instance.BurstFireflies(normalizedValue);

        RosaceMotion.Hit(1f);
    }

    public void DeactivateFirefliesInGroup(int groupValue)
    {
        foreach (FirefliesMotion child in _fireflies) {
            child.DeactivateFirefliesInGroup(groupValue);
        }

        System.Array.Resize(ref _fireflies, 0);
    }

    public void ActivateFirefliesInGroup(int groupValue)
    {
        // Non-looping and not prewarmed; for group values 1 and above no new fireflies appear, and
        // tracked ones in that group resume playing.
        CreateFireflies(groupValue, false, false);
        foreach (FirefliesMotion child in _fireflies)
        {
            child.ActivateFirefliesInGroup(groupValue);
        }

    }

    /// <summary>
    /// Tells each tracked firefly to stop looping, then clears the tracking array.
    /// </summary>
    void TurnOffAllFireflies()
    {
        foreach(FirefliesMotion child in _fireflies)
        {
            _fireflies = this.gameObject.GetComponentsInChildren<FirefliesMotion>();
            child.TurnOffFireflies();
        }

        System.Array.Resize(ref _fireflies, 0);
    }

}
