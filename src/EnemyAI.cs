using UnityEngine;

public class EnemyAI : BaseAI
{
    public Transform[] patrolWayPoints;
	public int wayPointIndex;
    public float patrolTimer;
    public float patrolSpeed= 5f;
    public float patrolWaitTime = 5f;
   		
	// Use this for initialization
	void Start () 
	{
        Init();
	
	}	
	// Update is called once per frame
	void Update ()
    {
        if (sight == null || ai_state == null || character == null)
            return;

        if (sight.Target)
        {
            float distance = sight.fRemainDistance;
            // Distance bands, for example with AttackLimit 2 and ChasingLimit 100: 1.5 attacks, 50
            // chases and 120 patrols. The state is set every frame, but AI_State only reports
            // changes.
            if (distance < AttackLimit) //어택 실행
            {
                Attack();
                ai_state.Set(eAI_State.ATTACK);
            }
            else if (distance < ChasingLimit)
            {
                Chasing();
                ai_state.Set(eAI_State.CHASING);
            }
            else
            {
                Patrolling();
                ai_state.Set(eAI_State.PATROLL);
            }
        }
        else
        {
            Patrolling();
            ai_state.Set(eAI_State.PATROLL);
        }
	}

    //baseAi Attack 덮어씌움
    protected override void Attack()
    {
        if (character == null)
            return;

        // Faces the target fully, including any height difference, before attacking.
        character.cached_transform.rotation = Quaternion.LookRotation(sight.Target.cached_transform.position - this.transform.position);
        character.Attack_E();
    }

	private void Patrolling()//서기
    {
        // With no waypoints the unit stops attacking and stays where it is.
        if (patrolWayPoints.Length <= 0)
        {
            character.AttackStop();
            return;
        }

        // Waits patrolWaitTime while stopped or at its goal, then moves on to the next point, the
        // one that the moving branch keeps. The index wraps, so with 3 points index 2 goes back to 0.
        if (!character.IsMove() || character.IsGoal()) //wait타임 동안 멈춤
        {
			patrolTimer += Time.deltaTime;
			
			if( patrolTimer >= patrolWaitTime )
			{
				if( wayPointIndex == patrolWayPoints.Length -1 )
					wayPointIndex = 0;
				else
					wayPointIndex++;
				
				Move(patrolWayPoints[wayPointIndex].position, patrolSpeed);
				
				patrolTimer = 0;
			}
		}
		else //patrol
        {
			// While moving, the wait timer is held at zero and the move is issued again every
			// frame.
			patrolTimer = 0;
			Move(patrolWayPoints[wayPointIndex].position, patrolSpeed);
		}
	}

	private void Wait()
    {
        if (character == null)
            return;

        character.AttackStop();
    }
}//-----------------------------------------------------
