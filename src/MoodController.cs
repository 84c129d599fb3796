/*
 * Sets the scene's day and night look by pushing its inspector values into global shader
 * properties, and into the ground and selection tile materials, on every update. It runs in edit
 * mode too, so inspector changes show at once. In play mode, nightBlend eases toward 0 in the day
 * phase and toward 1 otherwise. That blend interpolates the ground tint, the ground value offset
 * and the selection alpha between their day and night values.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MoodController : MonoBehaviour
{
    [Header("Custom Ground")]
    public Material groundMaterial;
    public Color groundDayColor;
    public Color groundNightColor;
    public float groundDayValueOffset;
    public float groundNightValueOffset;

    [Header("Custom Selectable Hex Tiles")]
    public Material selectionTileMaterial;
    public float selectionTileDayAlpha;
    public float selectionTileNightAlpha;

	[Header("Day")]
	public Color shadowsColor;
	public Color lightColor;

	[Header("Night")]
	public Color nightColor;
	[ColorUsage(true, true)]
	public Color rimColor;
	public float rimScale;
	public float rimPower;
	public float rimBoostyBoost;
	public float rimMask;

	[Range(0f, 1f)]
	public float nightBlend;

    [Header("Evil")]
    public Color evilNightColor;
	[ColorUsage(true, true)]
	public Color evilRimColor;

    float blendTarget;
    public float blendSpeed = 10;

	void Update () 
    {
		if (Application.isPlaying)
		{
			// With no game manager, the nullable comparison is false and the target is 1, the
			// night look.
			blendTarget = (GameManager.Instance?.CurrentPhase == GameManager.Phase.Day ? 0 : 1);
			// Each frame closes a share of the remaining gap; at 60 fps and speed 10 that share is
			// about a sixth. Lerp clamps, so a share above 1 snaps to the target.
			nightBlend = Mathf.Lerp(nightBlend, blendTarget, Time.deltaTime * blendSpeed);
		}
		
		UpdateSettings();
	}

	void UpdateSettings ()
    {
		Shader.SetGlobalColor("_ShadowsColor", shadowsColor);

		Shader.SetGlobalColor("_GlobalNightColor", nightColor);
		Shader.SetGlobalColor("_GlobalRimColor", rimColor);

        Shader.SetGlobalColor("_GlobalEvilRimColor", evilRimColor);
        Shader.SetGlobalColor("_GlobalEvilColor", evilNightColor);

		Shader.SetGlobalFloat("_GlobalNightRimScale", rimScale);
		Shader.SetGlobalFloat("_GlobalNightRimPower", rimPower);

		Shader.SetGlobalFloat("_NightBlend", nightBlend);
		Shader.SetGlobalFloat("_GlobalRimBoostyBoost", rimBoostyBoost);
        Shader.SetGlobalFloat("_GlobalMaskStep", rimMask);

        groundMaterial.SetColor("_GlobalTint", Color.Lerp(groundDayColor, groundNightColor, nightBlend));
        groundMaterial.SetFloat("_GlobalValueOffset", Mathf.Lerp(groundDayValueOffset, groundNightValueOffset, nightBlend));

        selectionTileMaterial.SetFloat("_SelectionAlpha", Mathf.Lerp(selectionTileDayAlpha, selectionTileNightAlpha, nightBlend));
	}
}
