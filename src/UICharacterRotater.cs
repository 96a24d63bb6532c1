/*
 * Turns the assigned character on its vertical axis while the player drags across this area; the
 * yaw built up in m_vAngle is applied on top of the rotation the character had when it was
 * assigned.
 */
using UnityEngine;

/// <summary>
/// Drag area that turns a preview character around its vertical axis.
/// </summary>
public class UICharacterRotater : MonoBehaviour
{
	public float speed = 0.5f;
	public Vector3 m_vAngle = Vector3.zero;

	Character m_character;
	Quaternion base_rotation = Quaternion.identity;

	public Character character
	{
		get { return m_character; }
		set
		{
			m_character = value;
			base_rotation = m_character ? m_character.transform.localRotation : Quaternion.identity;
			Apply();
		}
	}

	public void SetCharacter(Character _character)
	{
		character = _character;
	}

	void OnDrag(Vector2 delta)
	{
		m_vAngle.y -= delta.x * speed;
		Apply();
	}

	void Apply()
	{
		if (m_character)
			m_character.transform.localRotation = base_rotation * Quaternion.Euler(m_vAngle);
	}
}
