/*
 * Registers itself as the static instance. Intensity sets _Intensity on every child material,
 * clamped to 0..1 and scaled by 0.25, and hides all renderers when it is 0 or below. PlayAnimation
 * recolors the children from the palette and then fires an animator trigger.
 */
using UnityEngine;

public class Voices : MonoBehaviour
{
    public static Voices instance = null;

    public float Intensity = 0f;
    public Color[] Colors;

    Renderer[] _renderers = null;
    Material[] _materials = null;

    Animator _animator = null;

    void Start ()
    {
        instance = this;

        _renderers = GetComponentsInChildren<Renderer>();
        _materials = new Material[_renderers.Length];

        for (int i = 0; i < _renderers.Length; i++)
        {
            _materials[i] = _renderers[i].material;
        }

        _animator = GetComponent<Animator>();
    }

    public void UpdateColors ()
    {
        // Starts at a random palette index and steps by one for each material, wrapping with
        // modulo. With 3 colors and a start of 2, the materials get colors 2, 0, 1, 2, and so on.
        int randomIndex = (int) Mathf.Round (Random.value * (Colors.Length - 1));

        foreach (Material mat in _materials)
        {
            Color col = Colors[randomIndex % Colors.Length];
            randomIndex++;
            mat.SetColor("_Color", col);
        }
    }

    public void PlayAnimation (string value)
    {
        UpdateColors();
        _animator.SetTrigger(value);
    }

	void Update ()
    {
        foreach (Material mat in _materials)
        {
            mat.SetFloat("_Intensity", Mathf.Clamp01 (Intensity) * 0.25f);
        }

        foreach (Renderer renderer in _renderers)
        {
            renderer.enabled = Intensity > 0;
        }
    }
}
