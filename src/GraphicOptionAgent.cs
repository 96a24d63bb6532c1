/*
 * Applies the graphics quality option to the object this component sits on. An OBJECT is switched
 * on or off by the flag set for each quality level, while a WATER object stays active and has its
 * reflection and refraction layers narrowed at lower levels. The current level is applied at Start
 * and again on every change event raised by OptionMng.
 */
using UnityEngine;

public class GraphicOptionAgent : MonoBehaviour {

    public enum TYPE
    {
        OBJECT,
        WATER,
    }

    public TYPE type;

	public bool active_graphics_quality_low = false;
	public bool active_graphics_quality_middle = true;
	public bool active_graphics_quality_high = true;

	public Water water;

	// Use this for initialization
	void Start () 
	{
		Renewal();

		SingletonBase<OptionMng>.Inst.On_Graphics_Quality_Change += On_Graphics_Quality_Change;
	}

	void OnDestroy()
	{
		// Unsubscribes only while SingletonBase<OptionMng>.Get still returns a manager.
		if (SingletonBase<OptionMng>.Get)
		{
			SingletonBase<OptionMng>.Get.On_Graphics_Quality_Change -= On_Graphics_Quality_Change;
		}
        
	}

	public void Renewal()
	{
		// Lets a caller reapply the current level, for example after changing the flags or the
		// water reference.
		On_Graphics_Quality_Change( SingletonBase<OptionMng>.Inst.Graphics_quality );
	}

	void On_Graphics_Quality_Change(int graphics_quality)
	{
		if ( type == TYPE.OBJECT )
		{
			switch ((OptionMng.GRAPHICS_QUALITY)graphics_quality)
			{
				// VERY_HIGH and HIGH share the high flag. A level outside the four cases leaves
				// the object as it is.
				case OptionMng.GRAPHICS_QUALITY.VERY_HIGH :
                    gameObject.SetActive(active_graphics_quality_high);
					break;

				case OptionMng.GRAPHICS_QUALITY.HIGH :
                    gameObject.SetActive(active_graphics_quality_high);
					break;

				case OptionMng.GRAPHICS_QUALITY.MEDIUM :
                    gameObject.SetActive(active_graphics_quality_middle);
					break;

				case OptionMng.GRAPHICS_QUALITY.LOW :
                    gameObject.SetActive(active_graphics_quality_low);
					break;
			}
		}
		else if (type == TYPE.WATER)
		{
			if (water)
			{
				gameObject.SetActive(true);

				// Both masks use the background physics layer mask. MEDIUM turns off reflection
				// only, and LOW turns off both.
				int water_mask = SingletonBase<LayerMaskNumber>.Inst.physics_Background;

				switch ((OptionMng.GRAPHICS_QUALITY)graphics_quality)
				{
					case OptionMng.GRAPHICS_QUALITY.VERY_HIGH:
						water.m_ReflectLayers.value = water_mask;
						water.m_RefractLayers.value = water_mask;
						break;

					case OptionMng.GRAPHICS_QUALITY.HIGH:
						water.m_ReflectLayers.value = water_mask;
						water.m_RefractLayers.value = water_mask;
						break;

					case OptionMng.GRAPHICS_QUALITY.MEDIUM:
						water.m_ReflectLayers.value = 0;
						water.m_RefractLayers.value = water_mask;
						break;

					case OptionMng.GRAPHICS_QUALITY.LOW:
						water.m_ReflectLayers.value = 0;
						water.m_RefractLayers.value = 0;
						break;
				}
			}
		}
	}

	public void FindWater()
	{
		// Looks only on this GameObject, so water becomes null if the component sits elsewhere.
		water = GetComponent<Water>();
	}
}
