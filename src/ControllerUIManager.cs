/*
 * Switches the controller look with the experience mode. In Main and Scene modes the selection
 * visualizer is shown and every controller renderer gets the starting material; in any other mode
 * the visualizer is hidden and every renderer gets the in-experience material.
 */
using UnityEngine;

public class ControllerUIManager : MonoBehaviour
{
    public GameObject selectionVisualizer;
    public MeshRenderer[] controllerRenderers;
    public Material inExperienceControllerMaterial;

    private Material originalControllerMaterial;

    void Start()
    {
        // The first renderer's material is restored on all renderers, so they are expected to
        // start with the same look.
        originalControllerMaterial = controllerRenderers[0].material;
        ExperienceLauncher.Instance.OnExperienceModeChange += HandleExperienceModeChange;
    }

    private void HandleExperienceModeChange()
    {
        if(ExperienceLauncher.Instance.mode == ExperienceLauncher.ExperienceMode.Main
            || ExperienceLauncher.Instance.mode == ExperienceLauncher.ExperienceMode.Scene)
        {
            selectionVisualizer.SetActive(true);
            foreach (MeshRenderer renderer in controllerRenderers)
            {
                renderer.material = originalControllerMaterial;
            }
        }
        else
        {
            selectionVisualizer.SetActive(false);
            foreach (MeshRenderer renderer in controllerRenderers)
            {
                renderer.material = inExperienceControllerMaterial;
            }
        }
    }
}
