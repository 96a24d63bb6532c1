/*
 * Holds how a command trigger chooses the character it acts on, and resolves that character in
 * GetCharacter, which subclasses call at the start of Fire. Its own Fire does nothing, and Create
 * has no case that builds this class directly.
 */
using UnityEngine;

public class AnimationTriggerCommandBase : AnimationTriggerBase
{
    public enum TARGET_TYPE
    {
        MY_SELF,
        PLAYER,
        ENEMY,
        BOSS,
    }

    //-------------------------------------------------------------------------------------------------------
    public TARGET_TYPE target_type;     // target 유저 지정 방식
    public int player_index;            // player_index 와 team_id가 해당 유저 식별
    public int team_id = -1;
    public int sequence_id;             // target 유저가 ENEMY인 경우 해당 enemy의 sequence id 지정

    public override void Fire(Character character)
    {
    }
    
    //-------------------------------------------------------------------------------------------------------
    public override string stringParameter()
    {
        return base.stringParameter() +
            "+target_type:" + ((int)target_type).ToString() +
            "+player_index:" + this.player_index +
            "+team_id:" + this.team_id + 
            "+sequence_id:" + sequence_id;
    }

    //-------------------------------------------------------------------------------------------------------
    protected Character GetCharacter(Character fire_character)
    {
        // MY_SELF returns the firing character, which can be null. PLAYER, ENEMY and BOSS look a
        // character up through the managers, so they can yield one even when the firing character
        // is null. A lookup that finds nothing returns null, which FirePossible then rejects.
        if (target_type == TARGET_TYPE.MY_SELF)
            return fire_character;
        else if (target_type == TARGET_TYPE.PLAYER)
            return SingletonBase<CharacterMng>.Inst.GetCharacterByIndex(true, this.player_index, team_id, sequence_id);
        else if (target_type == TARGET_TYPE.ENEMY)
        {
            Enemy enemy = SingletonBase<EnemyMng>.Get.GetEnemy(this.sequence_id);

            return enemy ? enemy.character : null;
        }
        else if (target_type == TARGET_TYPE.BOSS)
        {
            Enemy enemy = SingletonBase<EnemyMng>.Get.GetBoss();

            return enemy ? enemy.character : null;
        }

        return null;
    }
}
