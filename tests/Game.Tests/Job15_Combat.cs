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

        // The damage formula: the attack at the part's rate against the defence, times the critical rate on a critical.
        static int Damage(Character attacker, Character defender, float rate, bool critical)
        {
            float attack = attacker.info.ability.damage * rate;
            float damage = attack * attack / (attack + defender.info.ability.defence + 1f);
            if (critical)
                damage *= 1f + attacker.info.ability.Get(_TABLE_ABILITY_HELPER.CriticalDamageRate);
            return (int)Mathf.Max(1f, damage);
        }

        // The hero's swing (the attack button's PlayerController.Attack_E) arms its attack box from the basic skill's row;
        // once the swing is under way the engine reports the goblin's collider inside the box (OnTriggerEnter, then
        // OnTriggerStay on the next physics step), and the hit takes the formula's damage.
        [Fact]
        public void TheSwingsAttackBoxHitsForTheFormulasDamageOncePerSwing()
        {
            StagePlay.StartStage();
            Character hero = Hero();
            Character goblin = Job14_StagePlay.PlaceEnemies(3001)[0].character;
            int hp = goblin.info.ability.hp;
            Assert.True(hp > 0);
            bool critical = false;
            goblin.On_DefenderReaction += (reaction, result) => critical = result.critical;

            ((PlayerController)SingletonBase<PlayerControllerMng>.Inst.cur).Attack_E();
            Assert.True(hero.IsAttack());
            StagePlay.Wait(() => false, 5);
            Assert.Equal(hp, goblin.info.ability.hp);
            Collider body = goblin.GetComponentInChildren<Collider>();
            Assert.NotNull(body);
            hero.attackbox.SendMessage("OnTriggerEnter", body);
            int damage = Damage(hero, goblin, TableManager.Inst.m_TABLE_ATTACKBOX.Find(hero.info.tb_creature.dwBasicSkill_index).fDamageRate, critical);
            Assert.Equal(hp - damage, goblin.info.ability.hp);
            hero.attackbox.SendMessage("OnTriggerStay", body);
            Assert.Equal(hp - damage, goblin.info.ability.hp);
            // a collider on a child of the goblin (a model's hit box) belongs to the goblin already hit this swing
            Collider child = new GameObject("HitBox", typeof(BoxCollider)).GetComponent<Collider>();
            child.transform.parent = goblin.transform;
            hero.attackbox.SendMessage("OnTriggerStay", child);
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

        // The formation and guild buffs' start aura (skill 10111, aura row 1 "Aura_AttackUp") raises the attack, not the hp.
        [Fact]
        public void TheAttackUpStartAuraRaisesTheAttack()
        {
            StagePlay.StartStage();
            Character hero = Hero();
            float attack = hero.info.ability.damage;
            int hp_max = hero.info.ability.hp_max;
            SingletonBase<PlayerRegister>.Inst.AddStartAura(10111, hero);
            Assert.True(StagePlay.Wait(() => hero.info.ability.damage > attack, 5), "attack " + attack + " -> " + hero.info.ability.damage);
            Assert.Equal(hp_max, hero.info.ability.hp_max);
            World.NoErrors();
        }

        // On a started stage, a magician (creature 102) with the hero in its sight; the hero's collider, hp and whether its
        // last hit was critical.
        class Duel
        {
            public Character hero, magician;
            public Collider body;
            public int hp;
            public bool critical;

            public Duel()
            {
                StagePlay.StartStage();
                hero = Hero();
                magician = Job14_StagePlay.PlaceEnemies(102)[0].character;
                magician.Warp(hero.cached_transform.position + new Vector3(0, 0, 6), Vector3.back);
                body = hero.GetComponentInChildren<Collider>();
                magician.sight.SendMessage("OnTriggerEnter", body);
                Assert.True(StagePlay.Wait(() => magician.sight.Target == hero, 30));
                hp = hero.info.ability.hp;
                hero.On_DefenderReaction += (reaction, result) => critical = result.critical;
            }

            // The hero's hp after one hit of the magician's at the rate.
            public int HpAfterHit(float rate) { return hp - Damage(magician, hero, rate, critical); }

            // The missile of the magician's basic skill, in flight.
            public Missile Shoot()
            {
                Missile[] before = Object.FindObjectsOfType<Missile>();
                Assert.True(magician.Attack_E(true));
                return Assert.Single(Object.FindObjectsOfType<Missile>(), m => System.Array.IndexOf(before, m) < 0 && m.IsShoot());
            }
        }

        // The magician's basic skill names a missile shooter: its missile flies, and when the engine reports the hero's
        // collider at it, the hit takes the formula's damage at the shooter's rate and ends the missile.
        [Fact]
        public void ASkillsMissileHitsWhatItTouches()
        {
            Duel duel = new Duel();
            Missile missile = duel.Shoot();
            StagePlay.Wait(() => false, 3);
            Assert.Equal(duel.hp, duel.hero.info.ability.hp);
            missile.SendMessage("OnTriggerEnter", duel.body);
            Assert.Equal(duel.HpAfterHit(TableManager.Inst.m_TABLE_MISSILE_SHOOTER.Find(1).fDamageRate), duel.hero.info.ability.hp);
            Assert.False(missile.IsShoot());
            World.NoErrors();
        }

        // A skill option's damage scope (its scope row 1 at half rate, as the missile's skill options carry it) opens where
        // the missile hits, and the hero inside it is hit at the row's rate times the option's.
        [Fact]
        public void AMissilesSkillOptionScopeHitsAtTheOptionsRate()
        {
            Duel duel = new Duel();
            Missile missile = duel.Shoot();
            missile.Info.skill_option.add_damage_scope_index = 1;
            missile.Info.skill_option.add_damage_scope_damate_rate = 0.5f;
            Scope[] scopes = Object.FindObjectsOfType<Scope>();
            missile.SendMessage("OnTriggerEnter", duel.body);
            duel.hp = duel.hero.info.ability.hp;
            Scope scope = Assert.Single(Object.FindObjectsOfType<Scope>(), s => System.Array.IndexOf(scopes, s) < 0 && s.enabled);
            scope.SendMessage("OnTriggerEnter", duel.body);
            Assert.Equal(duel.HpAfterHit(TableManager.Inst.m_TABLE_SCOPE.Find(1).fDamageRate * 0.5f), duel.hero.info.ability.hp);
            World.NoErrors();
        }

        // The magician's second skill names a scope at its target: the zone opens on the hero, and the hero inside it is
        // hit at the scope's rate, at most once a hit interval.
        [Fact]
        public void ASkillsScopeHitsWhatIsInsideItOnceAnInterval()
        {
            Duel duel = new Duel();
            Scope[] before = Object.FindObjectsOfType<Scope>();
            Assert.True(duel.magician.Skill(1, true));
            Scope scope = Assert.Single(Object.FindObjectsOfType<Scope>(), s => System.Array.IndexOf(before, s) < 0 && s.enabled);
            Assert.Equal(duel.hero.cached_transform.position, scope.transform.position);
            scope.SendMessage("OnTriggerEnter", duel.body);
            int after = duel.HpAfterHit(TableManager.Inst.m_TABLE_SCOPE.Find(1).fDamageRate);
            Assert.Equal(after, duel.hero.info.ability.hp);
            scope.SendMessage("OnTriggerStay", duel.body);
            Assert.Equal(after, duel.hero.info.ability.hp);
            World.NoErrors();
        }
    }
}
