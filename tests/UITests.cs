/*
 * Tests gaze input and the screen manager. A gaze button clicks once only after the radial has
 * filled, and looking away hides the radial without a click. UIManager shows one screen at a time,
 * fades its canvas group out before deactivating the screen, and fades a sphere mask whose
 * renderer stays enabled until a fade-out has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using Alteren;
using Xunit;

public class UITests
{
    public UITests ()
    {
        World.Reset ();
    }

    [Fact]
    public void GazeClicksOnceAfterTheFillTimeAndLookingAwayCancels ()
    {
        int clicks = 0;
        VRInteractiveItem item = null;
        SelectionRadial radial = null;
        Engine.Build (() =>
        {
            item = World.Add<VRInteractiveItem> ("Button");
            radial = item.gameObject.AddComponent<SelectionRadial> ();
            item.gameObject.AddComponent<GazeButton> ().selectionRadial = radial;
            item.gameObject.AddComponent<Button> ().onClick.AddListener (() => clicks++);
        });
        // One frame passes before the gaze starts.
        Engine.Frame (World.Frame);

        item.Over ();
        Assert.True (radial.IsVisible);
        World.Run (1.9f);
        Assert.Equal (0, clicks);
        // No click comes at 1.9 s but one has come by 2.1 s, so the fill time lies between the
        // two.
        World.Run (0.2f);
        Assert.Equal (1, clicks);
        Assert.False (radial.IsVisible);
        // Keeping the gaze on the button does not click again.
        World.Run (3);
        Assert.Equal (1, clicks);

        item.Over ();
        World.Run (1.5f);
        // Looking away halfway through the fill hides the radial, and no click follows.
        item.Out ();
        Assert.False (radial.IsVisible);
        World.Run (3);
        Assert.Equal (1, clicks);
    }

    [Fact]
    public void ScreensShowOneAtATimeAndFade ()
    {
        World.Load ("Main");
        UIManager ui = UIManager.Instance;
        Assert.True (ui.StartScreen.activeSelf);
        Engine.Frame (World.Frame);
        Assert.False (ui.StartScreen.activeSelf);
        Assert.True (ui.LoadingScreen.activeSelf);
        World.Until (() => World.Settled (FSMStates.StartMenu));
        // The material is taken once, so the same object can be read after each fade.
        Material mask = ui.sphereMaskRenderer.material;
        Assert.False (ui.sphereMaskRenderer.enabled);

        ui.HideScreen ();
        World.Run (0.5f);
        // Halfway through the roughly 1 s fade, the alpha is between 0.1 and 0.9 and the screen is
        // still active. The screen is deactivated only once the alpha reaches 0.
        Assert.InRange (ui.canvasGroup.alpha, 0.1f, 0.9f);
        Assert.True (ui.StartScreen.activeSelf);
        World.Run (0.6f);
        Assert.Equal (0, ui.canvasGroup.alpha);
        Assert.False (ui.StartScreen.activeSelf);

        ui.ShowScreen (UIManager.Screen.Pause);
        // Showing End1 right after Pause leaves only End1 active.
        ui.ShowScreen (UIManager.Screen.End1);
        Assert.False (ui.PauseScreen.activeSelf);
        Assert.True (ui.End1Screen.activeSelf);
        ui.HideScreen ();
        World.Run (0.5f);
        // Showing End1 midway through the hide's fade keeps the screen active and brings the alpha
        // back to 1.
        ui.ShowScreen (UIManager.Screen.End1);
        World.Run (1.1f);
        Assert.True (ui.End1Screen.activeSelf);
        Assert.Equal (1, ui.canvasGroup.alpha);

        ui.CameraFadeIn ();
        Assert.True (ui.sphereMaskRenderer.enabled);
        World.Run (1.1f);
        Assert.Equal (1, mask.GetFloat ("_Opacity"));
        ui.CameraFadeOut ();
        World.Run (0.5f);
        Assert.True (ui.sphereMaskRenderer.enabled);
        World.Run (0.6f);
        Assert.Equal (0, mask.GetFloat ("_Opacity"));
        Assert.False (ui.sphereMaskRenderer.enabled);
        ui.CameraFadeOut ();
        World.Run (0.5f);
        // A fade-in that cuts short a fade-out leaves the mask renderer enabled.
        ui.CameraFadeIn ();
        World.Run (1.1f);
        Assert.True (ui.sphereMaskRenderer.enabled);
    }
}
