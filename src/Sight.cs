/*
 * Tracks the hostile characters inside a trigger sphere around the owning character and picks one
 * of them as the current Target. Trigger enter and exit callbacks fill and drain the targets
 * dictionary, and each entry subscribes to that character's On_Die so dead targets are dropped. A
 * repeating UpdateProcess, every 0.1 seconds, picks the nearest valid candidate when no target is
 * held. It drops the current one once it dies, rides, deactivates or moves beyond RemoveDistance.
 * Listeners learn of enters, exits, target changes and removals through the four handler fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Sight : MonoBehaviour
{
    private SphereCollider sphere_collider;          // 검색 구 Collider
    public Character character;                     // 시야 소지 캐릭터
    public bool attackerToTarget;                         // 공격해온 자를 타겟으로 잡을 것인가

    /// <summary>
    /// Keyed by GameObject so a character enters only once; every entry has On_Die_Target
    /// subscribed, which TargetRemove(Character) and TargetsRemove undo.
    /// </summary>
    public Dictionary<GameObject, Character> targets =       // 검색한 Targets
        new Dictionary<GameObject, Character>();

    /// <summary>
    /// Can be set through TargetChange(Character) to a character that is not in targets, such as an
    /// attacker, so removal checks membership first.
    /// </summary>
    public Character Target;                       // 시야 타겟
    /// <summary>
    /// These three are also overwritten while TargetChange() scans candidates, so after a scan they
    /// hold the last candidate examined rather than Target.
    /// </summary>
    public Vector3 RemainDirection;                 // 남은 거리 백터
    public float fRemainDistance;                   // 타겟과의 거리
    public float fAngle;                            // 타겟과 각도

    [JsonIgnore] public OnTriggerEnterHandler On_TriggerEnter;
    [JsonIgnore] public OnTriggerExitHandler On_TriggerExit;
    [JsonIgnore] public TargetChangeHandler On_TargetChange;
    [JsonIgnore] public TargetRemoveHandler On_TargetRemove;

    /// <summary>
    /// Compared with Vector3.Angle, which lies between 0 and 180, so 180 accepts every direction
    /// and 90 only the front half.
    /// </summary>
    public float SearchAngle = 180.0f;                    // 찾을 범위 Angle
    public float SearchDistance = 10.0f;                                    // 찾을 거리
    public float RemoveDistance = 30.0f;                                    // 제거 거리
    public float searchDistance {
        get { return SearchDistance; }
        set {
            SearchDistance = value;

            // 검색 구의 Collider 크기 조정.
            if (sphere_collider != null) {
                // The radius is in local units; with a uniform scale of 2 and SearchDistance 10
                // the radius becomes 5, giving a 10 unit world sphere.
                sphere_collider.radius = SearchDistance / transform.lossyScale.y;
            }
        }
    }

    /// <summary>
    /// Scratch list reused by RandomTarget and cleared after each pick.
    /// </summary>
    private List<Character> random_target_search =           // 랜덤 타겟 검색 리스트
        new List<Character>();

    private void Start() {
        gameObject.layer = SingletonBase<LayerMaskNumber>.Inst.Sight;

        if (sphere_collider == null) {
            sphere_collider = GetComponent<SphereCollider>();
        }

        if (character == null) {
            character = transform.parent.GetComponent<Character>();
        }

        // As a trigger the sphere reports overlaps through OnTriggerEnter and OnTriggerExit
        // instead of blocking movement.
        if (collider) {
            collider.isTrigger = true;
        }

        if (rigidbody == null) {
            gameObject.AddComponent<Rigidbody>();
        }

        if (rigidbody) {
            rigidbody.isKinematic = true;
            rigidbody.useGravity = false;

            // A trap lacking any one of its four AI states has its rigidbody put to sleep.
            if (character != null && character.IsTrap()) {
                if (character.ai_controller.AI_Patrol == null ||
                    character.ai_controller.AI_Chasing == null ||
                    character.ai_controller.AI_Return == null ||
                    character.ai_controller.AI_Escape == null) {
                    rigidbody.Sleep();
                }
            }
        }

        // Reassigned through the property so the collider radius is sized now that sphere_collider
        // is known.
        searchDistance = SearchDistance;
        // Keeps the drop range no smaller than the pick range, e.g. search 10 and remove 5 becomes
        // remove 10.
        RemoveDistance = Mathf.Max(SearchDistance, RemoveDistance);

        if (attackerToTarget && character) {
            character.On_DefenderReaction += AttackerToTarget;
        }

        character.On_Die += On_Die;
    }

    private void OnEnable()
    {
        // A random start delay between 0 and 0.1 seconds spreads many sights over different
        // frames.
        InvokeRepeating("UpdateProcess", UnityEngine.Random.Range(0.0f, 0.1f), 0.1f);
    }

    private void OnDisable()
    {
        // Cancelling here keeps a later OnEnable from stacking a second repetition.
        CancelInvoke();
    }

    private void OnDestroy()
    {
        TargetsRemove();
    }
    
    private void UpdateProcess()
    {
        // 타겟의 시야 각, 거리 체크
        if (Target == null)
        {
            // Only the nearest candidate in range and angle is taken; with none, nothing is done
            // this tick.
            TargetChange();

            if (Target == null)
                return;
        }

        if (!Target.gameObject.activeInHierarchy ||
            Target.IsRide() ||
            Target.IsDie())
        {
            TargetRemove();

            return;
        }

        RemainDirection = Target.cached_transform.position - transform.position;
        fRemainDistance = RemainDirection.magnitude;
        fAngle = Vector3.Angle(RemainDirection, transform.forward);

        // Subtracting the target's radius measures to its edge: distance 31, radius 1.5 and
        // RemoveDistance 30 gives 29.5, so the target is kept.
        if (fRemainDistance - Target.radius > RemoveDistance) {
            TargetRemove();

            return;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Contact(other);
    }
    
    /// <summary>
    /// 인식 되었을 때
    /// </summary>
    private void Contact(Collider other)
    {
        // A quick check on the entering object itself before looking up its character.
        if (targets.ContainsKey(other.gameObject))
            return;

        if (character == null || character.gameObject == other.transform.gameObject)
            return;

        Character tempCharacter = SingletonBase<CharacterMng>.Inst.GetCharacter(other);

        // Checked again by the character's own GameObject, since the entering collider may belong
        // to a different object of that character.
        if (tempCharacter == null || tempCharacter.IsDie() || tempCharacter.IsTrap() || targets.ContainsKey(tempCharacter.gameObject))
            return;

        // Only characters this owner's party may hit are tracked.
        if (!tempCharacter.IsHitPossible(_TABLE_SKILL.TARGET_TYPE.TARGET, character.info.party_id))
            return;

        // Subscribed before adding, matching the unsubscribe in TargetRemove(Character).
        tempCharacter.On_Die += On_Die_Target;

        targets.Add(tempCharacter.gameObject, tempCharacter);

        if (On_TriggerEnter != null) {
            On_TriggerEnter(tempCharacter);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (targets.Count == 0)
            return;

        if (character == null || character.gameObject == other.transform.gameObject)
            return;

        Character tempCharacter = SingletonBase<CharacterMng>.Inst.GetCharacter(other);

        if (tempCharacter == null || tempCharacter.IsTrap() || !targets.ContainsKey(tempCharacter.gameObject))
            return;

        if (!tempCharacter.IsHitPossible(_TABLE_SKILL.TARGET_TYPE.TARGET, character.info.party_id))
            return;

        // Leaves Target unchanged; a current target that exits is dropped later by UpdateProcess
        // through RemoveDistance.
        TargetRemove(tempCharacter);

        if (On_TriggerExit != null) {
            On_TriggerExit(tempCharacter);
        }
    }
    
    /// <summary>
    /// Target 랜덤 선택
    /// </summary>
    public Character RandomTarget(float limit_distance, int random_select) {
        int total_target_cnt = targets.Count;

        // With no candidates the current Target, possibly null, is returned.
        if (total_target_cnt == 0)
            return Target;

        // A single entry is returned without the distance, activity or current target checks
        // below.
        if (total_target_cnt == 1)
            return targets.First().Value;

        foreach (Character target in targets.Values) {
            if (target == null)
                continue;

            if (target == Target)
                continue;

            if (!target.gameObject.activeInHierarchy)
                continue;

            float remain_distance = Character.GetDistanceWithoutDefenderRadius(character, target);

            if (remain_distance >= limit_distance)
                continue;

            random_target_search.Add(target);
        }

        if (random_target_search.Count == 0) {
            return null;
        }

        // Sorting by key makes a fixed random_select pick the same character each time.
        random_target_search.Sort((x, y) => x.info.key.CompareTo(y.info.key));

        int random_index = 0;

        if (random_select < 0) {
            random_index = UnityEngine.Random.Range(0, random_target_search.Count);
        } else {
            // An index past the end falls back to 0, e.g. three candidates with random_select 5
            // pick index 0.
            random_index = random_select < random_target_search.Count ? random_select : 0;
        }

        Character find_target = random_target_search[random_index];

        random_target_search.Clear();

        return find_target;
    }

    /// <summary>
    /// Random하게 Target을 변경해 준다.
    /// </summary>
    public void RandomTargetChange(float limit_distance, int random_select) {
        Character find_target = RandomTarget(limit_distance, random_select);

        if (find_target != null) {
            TargetChange(find_target);
        }
    }

    /// <summary>
    /// 가까운 타겟으로 변경
    /// </summary>
    private void TargetChange() {
        if (targets.Count == 0)
            return;

        Character findCharacter = null;
        float tempDistance = float.MaxValue;

        // This loop variable hides the character field, which is why the owner is reached as
        // this.character below.
        foreach (Character character in targets.Values) {
            if (character == null)
                continue;

            RemainDirection = character.transform.position - transform.position;
            // RemainDirection must be set first, since GetRemainDistance falls back to its
            // magnitude.
            fRemainDistance = GetRemainDistance(character.transform.position);

            if (fRemainDistance > SearchDistance)
                continue;

            fAngle = Vector3.Angle(RemainDirection, transform.forward);

            if (fAngle > SearchAngle)
                continue;

            // Keeps the candidate with the shortest distance, path length when available.
            if (tempDistance > fRemainDistance) {
                tempDistance = fRemainDistance;
                findCharacter = character;
            }
        }

        if (findCharacter == null)
            return;

        if (!findCharacter.IsHitPossible(_TABLE_SKILL.TARGET_TYPE.TARGET, this.character.info.party_id))
            return;

        Character targetData = findCharacter;

        if (targetData != null && !targetData.IsDie()) {
            TargetChange(targetData);
        }
    }

    /// <summary>
    /// 타겟 강제 변경
    /// </summary>
    public void TargetChange(Character target) {
        if (character == null || target == null)
            return;

        // Setting the same target again raises no change event.
        if (target == Target || target.IsDie() || target.IsTrap())
            return;

        if (!target.IsHitPossible(_TABLE_SKILL.TARGET_TYPE.TARGET, character.info.party_id))
            return;

        Target = target;

        if (On_TargetChange != null) {
            On_TargetChange(Target);
        }
    }

    private void TargetRemove(Character other_character)
    {
        other_character.On_Die -= On_Die_Target;

        targets.Remove(other_character.gameObject);
    }
    
    private void TargetRemove() {
        if (Target == null)
            return;

        if (targets.ContainsKey(Target.gameObject)) {
            TargetRemove(Target);
        }

        // Raised before clearing so handlers still receive the removed target.
        if (On_TargetRemove != null) {
            On_TargetRemove(Target);
        }

        Target = null;
        RemainDirection = Vector3.zero;
        fRemainDistance = 0.0f;
        fAngle = 0.0f;
    }

    private void TargetsRemove() {
        TargetRemove();

        // Unsubscribes from every remaining target so their deaths no longer call back into this
        // object.
        foreach (Character target in targets.Values) {
            if (target == null)
                continue;

            target.On_Die -= On_Die_Target;
        }

        targets.Clear();
    }
    
    private float GetRemainDistance(Vector3 other_position)
    {
        // Without an enabled nav agent the straight-line length of RemainDirection is used.
        if (character == null || character.nav_agent == null || !character.nav_agent.enabled)
            return RemainDirection.magnitude;

        character.nav_agent.CalculatePath(other_position, nav_mesh_path);

        // An incomplete path or one with fewer than two corners also falls back to straight-line
        // length.
        if (nav_mesh_path.status != NavMeshPathStatus.PathComplete || nav_mesh_path.corners.Length < 2)
            return RemainDirection.magnitude;

        float remain = 0.0f;

        // Sums the path segments, e.g. corners (0,0,0), (3,0,0) and (3,0,4) give 3 + 4 = 7 against
        // a straight 5.
        for (int i = 0, corner_cnt = nav_mesh_path.corners.Length - 1; i < corner_cnt; ++i) {
            remain += Vector3.Distance(nav_mesh_path.corners[i], nav_mesh_path.corners[i + 1]);
        }

        return remain;
    }

    /// <summary>
    /// 방어자를 공격자로 타겟 변경 (적극 어그로)
    /// </summary>
    private void AttackerToTarget(ReactionInfo reactionInfo, ReactionInfo.RESULT reactionResult) {
        // 적극 어그로 기능 사용한다.
        if (character != null && character.ai_controller != null && character.ai_controller.aggro != null) {
            // When the AI has an aggro component this handler does nothing.
            return;
        }

        // Only damage greater than zero, and only while no target is held, turns the attacker into
        // the target.
        if (reactionInfo.damageInfo.damage > 0 && Target == null) {
            TargetChange(reactionInfo.Attacker);
        }
    }

    private void On_Die(Character defender, Character attacker)
    {
        // The owner's death clears the current target and all tracked targets.
        TargetsRemove();
    }

    private void On_Die_Target(Character defender, Character attacker)
    {
        if (targets.ContainsKey(defender.gameObject))
        {
            // The current target goes through full removal so On_TargetRemove fires and the
            // distance fields reset.
            if (Target == defender)
            {
                TargetRemove();
            }
            else
            {
                TargetRemove(defender);
            }
        }
    }
    
    private void OnDrawGizmos()
    {
        if (Target)
        {
            Debug.GizmosDrawArrow(transform.position, Target.cached_transform.position, Color.red);
        }
    }

    /// <summary>
    /// One path object reused by every GetRemainDistance call.
    /// </summary>
    private NavMeshPath nav_mesh_path = new NavMeshPath();

    public delegate void OnTriggerEnterHandler(Character character);
    public delegate void OnTriggerExitHandler(Character character);
    public delegate void TargetChangeHandler(Character character);
    public delegate void TargetRemoveHandler(Character character);
}
