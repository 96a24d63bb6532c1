using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job15_Combat
    {
        static Character Hero()
        {
            PlayerControllerMng mng = SingletonBase<PlayerControllerMng>.Inst;
            Assert.True(StagePlay.Wait(() => mng.cur != null && mng.cur.player != null, 60));
            return mng.cur.player.character;
        }

        // The hero's swing (the attack button's PlayerController.Attack_E) arms its attack box from the basic skill's row;
        // once the swing is under way the engine reports the goblin's collider inside the box (OnTriggerEnter, then
        // OnTriggerStay on the next physics step). No critical or miss rate is in play: the damage is the formula's.
        [Fact]
        public void TheSwingsAttackBoxHitsForTheFormulasDamageOncePerSwing()
        {
            StagePlay.StartStage();
            Character hero = Hero();
            Character goblin = Job14_StagePlay.PlaceEnemies(3001)[0].character;
            int hp = goblin.info.ability.hp;
            Assert.True(hp > 0);

            ((PlayerController)SingletonBase<PlayerControllerMng>.Inst.cur).Attack_E();
            Assert.True(hero.IsAttack());
            StagePlay.Wait(() => false, 5);
            Assert.Equal(hp, goblin.info.ability.hp);
            Collider body = goblin.GetComponentInChildren<Collider>();
            Assert.NotNull(body);
            hero.attackbox.SendMessage("OnTriggerEnter", body);
            float attack = hero.info.ability.damage * TableManager.Inst.m_TABLE_ATTACKBOX.Find(hero.info.tb_creature.dwBasicSkill_index).fDamageRate;
            int damage = (int)Mathf.Max(1f, attack * attack / (attack + goblin.info.ability.defence + 1f));
            Assert.Equal(hp - damage, goblin.info.ability.hp);
            hero.attackbox.SendMessage("OnTriggerStay", body);
            Assert.Equal(hp - damage, goblin.info.ability.hp);
            World.NoErrors();
        }

        [Fact]
        public void AnAuraChangesTheAbilityUntilItExpiresOrIsRemoved()
        {
            StagePlay.StartStage();
            Character hero = Hero();
            Aura_List auras = hero.info.aura_list;
            float attack = hero.info.ability.damage;
            Assert.True(attack > 0f);

            auras.Add(hero, Aura_List.Type.ABILITY_MUL_ATTACK, 0.5f, 1f, 0, 0);
            Assert.True(StagePlay.Wait(() => hero.info.ability.damage > attack, 5), "attack " + attack + " -> " + hero.info.ability.damage);
            Assert.True(auras.IsInAura(Aura_List.Type.ABILITY_MUL_ATTACK));
            // One second of game time (30 frames) later the aura is gone and the stat is back.
            Assert.True(StagePlay.Wait(() => !auras.IsInAura(Aura_List.Type.ABILITY_MUL_ATTACK), 60));
            Assert.Equal(attack, hero.info.ability.damage, 3);

            auras.Add(hero, Aura_List.Type.ABILITY_MUL_ATTACK, 0.5f, 100f, 0, 0);
            Assert.True(StagePlay.Wait(() => hero.info.ability.damage > attack, 5));
            auras.Remove(Aura_List.Type.ABILITY_MUL_ATTACK);
            Assert.False(auras.IsInAura(Aura_List.Type.ABILITY_MUL_ATTACK));
            Assert.Equal(attack, hero.info.ability.damage, 3);
            World.NoErrors();
        }
    }
}
