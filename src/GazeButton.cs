using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;  // gaze button functionality

/// <summary>
/// Clicks the Button on this object once the gaze has rested on it for FillTime seconds. Looking
/// away cancels. A VRInteractiveItem on the same object supplies the gaze events.
/// </summary>
public class GazeButton : MonoBehaviour {
    public SelectionRadial selectionRadial;                             // The selection radial attached to this button
    public float FillTime = 2f;

    private VRInteractiveItem _interactible;   // Reference to the VRInteractiveItem on this object
    private Button _button;                     // Reference to Unity's Button on this object
    private float _timer;                       // Timer counting up whilst over the button
    
    private void Start () {
        _interactible = GetComponent<VRInteractiveItem>();
        _button = GetComponent<Button>();
        if (_interactible) {
            _interactible.OnOver += HandleOver;
            _interactible.OnOut += HandleOut;
        }
    }

    // When the player is looking at the button, show the selection
    // radial. Reset timer.
    private void HandleOver () {
        selectionRadial.Show();
        // Counts down from FillTime. A value above zero means the gaze is still on the button.
        _timer = FillTime;
    }

    // Hide the selection radial and reset counter
    private void HandleOut () {
        selectionRadial.Hide();
        _timer = 0f;
    }

    private void Update () {
        // Bump down the timer and if it reaches the end execute
        if (_timer > 0) {
            _timer -= Time.deltaTime;
            if (_timer <= 0f) {
                if (_button.onClick != null)
                    _button.onClick.Invoke();

                // Zeroing the timer fires the click only once, so the user has to look away and
                // back to fire it again.
                HandleOut();
            }
        }
    }
}
