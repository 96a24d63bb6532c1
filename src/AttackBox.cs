/*
 * Drives a pooled trigger box that hits each target once per timed attack window. SetAttackBoxInfo
 * arms it from a table row, clears the hit list and activates the object. FixedUpdate then
 * advances the paired AttackBoxInfo clock, scaled by attack_speed, and resizes the collider while
 * the window is open. Once the window has passed, it switches everything off. Trigger contacts
 * fill the shared ReactionInfo with attacker and defender poses and broadcast it, and Collection
 * hands the box back to the attack_box pool.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
[ExecuteInEditMode]
public class AttackBox : MonoBehaviour
{
    BoxCollider box_collider;
    AttackBoxInfo Info;

	public CharacterAttach character_attach = new CharacterAttach();

	float attack_speed=1.0f;
	/// <summary>
	/// Defenders already hit during the current activation. It is cleared only in SetAttackBoxInfo,
	/// so a target standing inside the box through OnTriggerStay is damaged once per activation.
	/// </summary>
	List<GameObject> Damaged_List = new System.Collections.Generic.List<GameObject>();
	
	void Awake()
	{
		if(Info == null)
			Info = GetComponent<AttackBoxInfo>();
		if(Info == null)
			Info = gameObject.AddComponent<AttackBoxInfo>();
	}
	
    void Start()
    {
		gameObject.layer = SingletonBase<LayerMaskNumber>.Inst.AttackBox;
		
		if(box_collider == null)
			box_collider = GetComponent<BoxCollider>();
		
		if(box_collider != null)
		{
			box_collider.isTrigger = true;
			
	        // A zero-length window, including the state OnStop leaves behind, means nothing is
	        // armed, so the box starts hidden.
	        if (Info == null || Info.StartTime == Info.EndTime)
	            SetAttackBoxDisable();
		}
		
        if (rigidbody)
        {
            this.rigidbody.isKinematic = true;
            this.rigidbody.useGravity = false;
        }

		if(character_attach != null)
			character_attach.parent_attach = transform;
    }

    void OnEnable()
    {
		if(character_attach != null)
			character_attach.enabled = true;
    }

	void OnDisable()
	{
		if(character_attach != null)
		{
			character_attach.enabled = false;
			character_attach.Detach(true);
		}
	}

    public void OnReset()
    {
        Info.OnReset();
    }

    public void OnDestroy()
    {
        Info.OnDestroy();
    }

    void FixedUpdate()
    {
        // Equal times mean no armed window. Percent divides by EndTime minus StartTime, so it must
        // not run then.
        if (Info == null || Info.StartTime == Info.EndTime)
            return;

        Info.TimeUpdate(Time.fixedDeltaTime * attack_speed);

        // IsAttack stays true for one extra tick after EndTime, so the final full-size box is
        // applied before IsAttackStop turns it off on the next tick.
        if (Info.IsAttack())
            SetAttackBox();
        else if (Info.IsAttackStop())
            SetAttackBoxDisable();

		if(character_attach != null)
			character_attach.Update();
	}
		
	void OnTriggerEnter(Collider other)
	{
		Contact(other);
	}

	void OnTriggerStay(Collider other)
	{
		Contact(other);
	}

	void Contact(Collider other)
	{
		// Other triggers, such as other attack boxes, and boxes without an attacker are ignored.
		if (Info == null || Info.reactionInfo == null || Info.reactionInfo.Attacker == null || !gameObject.activeSelf || other.isTrigger)
			return;

		if (Damaged_List.Contains(other.gameObject) == false)
		{
			Character attacker = Info.reactionInfo.Attacker;

			Character defender = SingletonBase<CharacterMng>.Inst.GetCharacter(other);

			if (defender == null || !defender.IsHitPossible())
				return;

			if (Damaged_List.Contains(defender.gameObject))
				return;

			if (!defender.IsHitPossible(Info.damage_target_type, (int)attacker.info.party_id))
				return;

			Damaged_List.Add(defender.gameObject);

			Info.reactionInfo.Defender = defender;
			Info.reactionInfo.AttackPos = attacker.cached_transform.position;
			Info.reactionInfo.AttackDir = attacker.cached_transform.forward;
			Info.reactionInfo.DefencePos = defender.cached_transform.position;
			Info.reactionInfo.DefenceDir = defender.cached_transform.forward;
			Info.reactionInfo.AttackType = ReactionInfo.Type.AttackBox;
			Info.reactionInfo.Broadcast(true);

			// A nonzero table reaction is sent to the attacker as a message named after the enum
			// member; for example, a value of 1 sends "Suicide".
			if (Info.IsValidAttackerReaction())
				attacker.SendMessage(Info.GetAttackerReaction());
		}
	}

	public bool ContactPrediction(Character other_character)
	{
		if (Info != null && Info.IsAttack() && Info.reactionInfo != null && Info.reactionInfo.Attacker != null && other_character != null && other_character.IsHitPossible(Info.damage_target_type, (int)Info.reactionInfo.Attacker.info.party_id))
		{
			float radius1 = other_character.radius;
			// Approximates the box by a sphere through its corners: an end size of (2,2,1) gives
			// half-extents (1,1,0.5) and a radius of 1.5.
			float radius2 = (Info.vEndSize * 0.5f).magnitude;

			if (MathUtil.IsContact(transform.position + (transform.rotation * Info.Center())
			, other_character.cached_transform.position, radius2, radius1))
			{
				return true;
			}
		}
		return false;
	}

	void SetAttackBox()
    {
        if (Info == null)
            return;
        
        transform.localPosition = Info.Center();

		if(box_collider)
			box_collider.size = Info.Size();
	}	

	public bool SetAttackBoxInfo(ref ReactionInfo.PARAM param, _TABLE_ATTACKBOX _tb_attackbox, uint _damage_target_type, float scale)
	{
		SetAttackBoxDisable();

		if(param.attacker == null || param.attacker.IsHit() || _tb_attackbox == null)
			return false;

		if (Info)
		{
			// Must be set before Init, which passes param on to the ReactionInfo.
			param.character_attach = character_attach;
			Info.Init(ref param, _tb_attackbox, _damage_target_type, scale);
            Info.OnAttack();
            SetAttackBox();

			// Boxes whose center or size changes over the window are made kinematic; static ones
			// are not.
			if(rigidbody)
				rigidbody.isKinematic = Info.IsKinematic();       
		}
		
		Damaged_List.Clear ();

		if(box_collider != null)
			box_collider.enabled = true;
		
		enabled = true;
		gameObject.SetActive (true);

		return true;
	}

	public void SetAttackBoxDisable()
	{
		// Returning when the collider is already off means OnStop and deactivation run once per
		// activation.
		if (box_collider == null || !box_collider.enabled)
			return;

		if(Info)
            Info.OnStop();

		if(rigidbody)
			rigidbody.isKinematic = true;

		box_collider.size = Vector3.zero;
		box_collider.enabled = false;

		gameObject.SetActive (false);
	}

	public void SetAttackSpeed(float speed)
	{
		attack_speed = speed;
	}

	public void Collection()
	{
		gameObject.SetActive(false);

		if(GameObjectPoolsMng.Get)
			GameObjectPoolsMng.Get.attack_box.PutObject(this);
	}
}
