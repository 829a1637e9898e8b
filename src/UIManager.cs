/*
 * Singleton that shows one UI screen at a time with a canvas fade and fades a sphere mask
 * material's _Opacity in and out. Init must run before the other methods: it caches the mask's
 * material and builds the screen map, hiding every screen. ShowScreen swaps the active screen and
 * fades the shared canvas group in; HideScreen fades it out and deactivates that screen once the
 * fade ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Velvotra.Pattern;
using DG.Tweening;

public class UIManager : MonoSingleton<UIManager> 
{
    public GameObject LoadingScreen;
    public GameObject StartScreen;
    public GameObject InstructionsScreen;
    public GameObject PauseScreen;
    public GameObject End1Screen;
    public GameObject End2Screen;

	public Button startButton;
	public Button resumeButton;
	public Button quitButton;
	public Button restartButton;

	public CanvasGroup canvasGroup;
	public Renderer sphereMaskRenderer;

    GameObject _firstChild;
    /// <summary>
    /// The screen currently shown, or null before any ShowScreen and after HideScreen.
    /// </summary>
    GameObject activeScreen;
    Dictionary<Screen, GameObject> screens;
    Material sphereMaskMaterial;

    public const float UI_FADE_DURATION = 1f;
    public const float MASK_FADE_DURATION = 1f;

    public enum Screen
    {
        Loading, Start, Instructions, Pause, End1, End2
    }

    public void Init()
    {
        sphereMaskRenderer.gameObject.SetActive(true);
        // Renderer.material gives this renderer its own material instance, which the camera fades
        // then tween.
        sphereMaskMaterial = sphereMaskRenderer.material;

        screens = new Dictionary<Screen, GameObject>
        {
            { Screen.Loading, LoadingScreen },
            { Screen.Start, StartScreen },
            { Screen.Instructions, InstructionsScreen },
            { Screen.Pause, PauseScreen },
            { Screen.End1, End1Screen },
            { Screen.End2, End2Screen }
        };

        foreach (var screen in screens)
        {
            // Every screen starts hidden; ShowScreen activates one.
            screen.Value.SetActive(false);
        }
    }

    public void ShowScreen(Screen screen)
    {
        // A fade-out still running ends at once, so its callback can't hide the screen shown here.
        DOTween.Kill(canvasGroup, true);
        if (activeScreen != null)
            activeScreen.SetActive(false);

        activeScreen = screens[screen];
        activeScreen.SetActive(true);

        canvasGroup.DOFade(1, UI_FADE_DURATION);
    }

    public void HideScreen()
    {
        // The screen is captured locally because activeScreen is cleared now, and a ShowScreen
        // during the fade may set it again.
        var hideScreen = activeScreen;
        activeScreen = null;
        canvasGroup.DOFade(0, UI_FADE_DURATION)
            .OnComplete(() => { hideScreen.SetActive(false); });
    }

    public void CameraFadeIn()
    {
        // The renderer is enabled before opacity fades up, and CameraFadeOut disables it only
        // after opacity reaches 0; a fade-out still running is stopped first.
        sphereMaskRenderer.enabled = true;
        DOTween.Kill(sphereMaskMaterial);
        sphereMaskMaterial.DOFloat(1, "_Opacity", MASK_FADE_DURATION);
    }

    public void CameraFadeOut()
    {
        sphereMaskMaterial.DOFloat(0, "_Opacity", MASK_FADE_DURATION)
            .OnComplete(() => { sphereMaskRenderer.enabled = false; });
    }
}
