/*
 * Each frame, feeds the wind controller's forward direction into the leaf material's
 * _WindDirection.
 */
using UnityEngine;

public class PalmTreeLeavesWind : MonoBehaviour
{
    public GameObject windController;
    public Renderer meshRenderer;

    Material _material;

    void Start()
    {
        _material = meshRenderer.material;
    }

    void Update()
    {
        _material.SetVector ("_WindDirection", windController.transform.forward);
    }
}
