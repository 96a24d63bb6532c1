/*
 * Holds saved directional-light and specular settings for characters, with editor context-menu
 * actions: Copy reads the Light on this object into the fields, Paste writes them back, and Apply
 * asks CharacterMng to apply the settings.
 */
using UnityEngine;

public class CharacterLightInfo : MonoBehaviour
{
	public Color DirectionLightColor = Color.gray;
	public float DirectionLightIntensity = 1.0f;

	public Color SpecularColor = Color.gray;
	public float Range = 5.0f;
	public float Intensity = 2.0f;

	[ContextMenu("Apply")]
	public void Apply()
	{
		SingletonBase<CharacterMng>.Inst.SetCharacterLightInfo();
	}
	[ContextMenu("Copy")]
	public void Copy()
	{
		Light light = GetComponent<Light>();
		if(light)
		{
			DirectionLightColor = light.color;
			DirectionLightIntensity = light.intensity;
		}
	}
	[ContextMenu("Paste")]
	public void Paste()
	{
		Light light = GetComponent<Light>();
		if(light)
		{
			light.color = DirectionLightColor;
			light.intensity = DirectionLightIntensity;
		}
	}
	[ContextMenu("PasteLightBrightness")]
	public void PasteLightSaturateBrightness()
	{
		Light light = GetComponent<Light>();
		if(light)
		{
			Vector3 curr_hsv = Util.RGBtoHSV(light.color);
			Vector3 save_hsv = Util.RGBtoHSV(DirectionLightColor);
			// Keeps the light's current hue but takes saturation and brightness from the saved
			// color.
			curr_hsv.y = save_hsv.y;
			curr_hsv.z = save_hsv.z;
			Color clr = Util.HSVtoRGB(curr_hsv.x,curr_hsv.y,curr_hsv.z);
			light.color = clr;
		}
	}
}
