/*
 * Drops a pooled, physics-driven coin that pays out its money once. Drop resets the rigidbody,
 * places the coin, and launches it with an instant velocity and spin. FixedUpdate adds extra
 * downward force while the coin is above destroy_height. The coin is collected when it sinks below
 * that height or rests on the floor layer. Collection adds gold to the top UI, shows floating text
 * and hands the object back to ItemDrop3DMng. The collection_reserve flag stops a second
 * collection and is cleared each time the object is re-enabled.
 */
using UnityEngine;
using I2.Loc;

public class ItemDrop3D : MonoBehaviour {
	public int money;
	public string path;
	public float destroy_height;
	bool collection_reserve;
	void Init()
	{
		// Clears motion left over from the previous use of this pooled object before Drop launches
		// it again.
		gameObject.rigidbody.velocity = Vector3.zero;
		gameObject.rigidbody.angularVelocity = Vector3.zero;
		gameObject.rigidbody.inertiaTensorRotation = Quaternion.identity;
		
		gameObject.rigidbody.isKinematic = true;
		gameObject.rigidbody.isKinematic = false;
		gameObject.rigidbody.Sleep();
	}
	void OnEnable()
	{
		collection_reserve = false;
	}
	void FixedUpdate()
	{
		Vector3 t_pos = transform.position;
		if( t_pos.y < destroy_height)
		{
			if( collection_reserve == false)
			{
				this.PlaySound("Sound/Interface/coin", gameObject.rigidbody.velocity.y);
				collection_reserve = true;
				Collection();
			}
		}
		else
		{
			// AddForce uses the default force mode, so mass cancels and the extra acceleration is
			// gravity × 30 × fixedDeltaTime; at a 0.02 s step that is 0.6 × gravity, so the coin
			// falls at about 1.6 × gravity.
			rigidbody.AddForce(Physics.gravity * rigidbody.mass * 30 * Time.fixedDeltaTime);
		}
	}
	private void OnCollisionEnter(Collision collision)
	{
		// Only plays an impact sound on first floor contact; collecting is left to OnCollisionStay
		// and FixedUpdate.
		if (this.collection_reserve) {
			return;
		}
		int floor_layer = LayerMaskNumber.Inst.Col_Floor;
		
		if (collision.gameObject.layer != floor_layer )
		{
			return;
		}
			
		
		this.PlaySound("Sound/Interface/coin", gameObject.rigidbody.velocity.y);
	}
	private void OnCollisionStay(Collision collision)
	{
		int floor_layer = LayerMaskNumber.Inst.Col_Floor;

		if( collision.gameObject.layer == floor_layer )
		{
			Vector3 t_velocity = gameObject.rigidbody.velocity;
			// The coin collects once it touches the floor and is no longer moving upward faster
			// than 0.1, so a bouncing coin is not taken mid-rebound.
			if( t_velocity.y <= 0.1f && this.collection_reserve == false)
			{
				this.PlaySound("Sound/Interface/coin", gameObject.rigidbody.velocity.y);
				this.collection_reserve = true;
				Collection();
			}
		}
	}
	private void PlaySound(string path, float velocity)
	{
		float volume = Mathf.Clamp01( Mathf.Abs( velocity) / 5.0f);
		
		if( volume > 0.0f)
		{
		}
	}

	public void Collection()
	{
		// Zero-value drops skip the gold reward and text but still go back to the pool.
		if (money > 0) {
			string txt = StringMng.Format(ScriptLocalization.Get("DropGold") ,money);
			var ui_game_top = SingletonBase<UIMng>.Inst.GetUI<UIGameTop>(UIMng.UIID.GAME_TOP);
			if(ui_game_top){
				ui_game_top.AddGold(money);
			}

			if (UIDamageNumberMng.Get) {
				UIDamageNumberMng.Get.StartDamage(txt, transform, UIDamageNumberMng.offset_gold, 0.5f, UIDamageNumberMng.Get.color_gold);
			}
		}
		SingletonBase<ItemDrop3DMng>.Inst.Collection(this);

	}

	public void Drop(Vector3 pos , Vector3 force , Vector3 torque)
	{
		Init();
		gameObject.SetActive(true);
		// A coin dropped at y = 2 is collected once it falls below y = 1.9, even if it never
		// reaches a floor collider.
		destroy_height = pos.y - 0.1f;
		gameObject.transform.position = pos;
		gameObject.transform.rotation = UnityEngine.Random.rotation;
		gameObject.rigidbody.WakeUp();
		gameObject.rigidbody.AddForce(force , ForceMode.VelocityChange);
		gameObject.rigidbody.AddTorque( torque , ForceMode.VelocityChange);
	}
}
