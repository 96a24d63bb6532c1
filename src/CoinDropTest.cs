using UnityEngine;

/**
 * @brief	코인 드랍하는 하는 방식에 대한 테스트
 * @Implements		MonoBehaviour
 * @Class			CoinDropTest
 * */	
public class CoinDropTest : MonoBehaviour {
	public bool	drop;				/**< 드랍하는 테스트를 하기 위한 변수 */
	public int	money = 100;		/**< 비용 */
	public int	coin_per_money = 3;	/**< 동전당 비용 */
	
	/**
	 * @brief	코인을 발생시킨다.
	 * @return	void
	 * */
	void Update()
	{
		if(true == drop)
		{
			// Cleared first so one tick drops exactly one batch.
			drop = false;
			SingletonBase<ItemDrop3DMng>.Inst.DropMoney(transform, transform.position, money, coin_per_money);
		}
	}
}
