/*
 * Copies the fog, ambient light and skybox values set on this component into Unity's global
 * RenderSettings. Nothing is applied until another script calls Init, and the last call wins.
 */
using UnityEngine;

public class Field : MonoBehaviour {
    [Header("RenderSetting")]
    public bool fog;
    public Color fogColor;
    public FogMode fogMode;
    public float fogDensity;
    public float fogStartDistance;
    public float fogEndDistance;
    public Color ambientLight;
    public Material skybox;

    public void Init() {
        InitRenderSetting();
    }

    private void InitRenderSetting() {
        RenderSettings.fog = fog;
        RenderSettings.fogColor = fogColor;
        RenderSettings.fogMode = fogMode;
        RenderSettings.fogDensity = fogDensity;
        RenderSettings.fogStartDistance = fogStartDistance;
        RenderSettings.fogEndDistance = fogEndDistance;
        RenderSettings.ambientLight = ambientLight;
        RenderSettings.skybox = skybox;
    }
}
