/*
 * Switches the global water vertex displacement shader keywords: enabling the component turns
 * displacement on and disabling it turns it off, with Awake applying the current state.
 */
using UnityEngine;

[ExecuteInEditMode, RequireComponent(typeof(WaterBase))]
public class Displace : MonoBehaviour
{
	public void Awake()
	{
		if ( enabled )
		{
			OnEnable();
		}
		else
		{
			OnDisable();
		}
	}

	public void OnEnable()
	{
		Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
		Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
	}

	public void OnDisable()
	{
		Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
		Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
	}
}
