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

        // The hero's attack box is armed for a swing, as a skill arms it, and the engine reports the goblin's collider
        // inside it (OnTriggerEnter, then OnTriggerStay on the next physics step).
        [Fact]
        public void AnAttackBoxHitComputesDamageAndLowersHpOncePerSwing()
        {
            StagePlay.StartStage();
            Character hero = Hero();
            Character goblin = Job14_StagePlay.PlaceEnemies(3001)[0].character;
            int hp = goblin.info.ability.hp;
            Assert.True(hp > 0);

            ReactionInfo.PARAM param = SingletonBase<ObjectPoolsMng>.Inst.reaction_info_param.GetObject();
            param.Set(hero, hero.attackbox.character_attach, null, 0, 0, 0, 1f, ReactionInfo.Type.AttackBox);
            var box = new _TABLE_ATTACKBOX { dwID = 1, fDamageRate = 1f, fStartTime = 0f, fEndTime = 1f };
            box.vSize.Set(new Vector3(2, 2, 2));
            Assert.True(hero.attackbox.SetAttackBoxInfo(ref param, box, 0, 1f));

            Collider body = goblin.GetComponentInChildren<Collider>();
            Assert.NotNull(body);
            hero.attackbox.SendMessage("OnTriggerEnter", body);
            int after = goblin.info.ability.hp;
            Assert.True(after < hp, hp + " -> " + after);
            hero.attackbox.SendMessage("OnTriggerStay", body);
            Assert.Equal(after, goblin.info.ability.hp);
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
