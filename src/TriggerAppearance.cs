/*
 * Spawns a set of hidden characters one after another once the trigger fires. Start hides each
 * listed character, with its nav agent switched off, and each listed AI controller. Apply runs
 * after the base delay and starts the outer coroutine. That coroutine pairs characters[i] with
 * ai_controllers[i], launches a per-pair coroutine for each pair and waits a random time in
 * [m_TermMin, m_TermMax] between launches. For each pair, the character appears shifted by
 * pos_offset with gravity.y set to 1.5, and after two seconds its nav agent and -9.8 gravity are
 * restored; only then is its AI controller shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TriggerAppearance : TriggerControlledBase
{
    public Character[] characters;
    public AIController[] ai_controllers;
    public float m_TermMin;   /*  character 를 소환하기 위한 딜레이의 최저값 */
    public float m_TermMax;   /*  character 를 소환하기 위한 딜레이의 최고값 */
    /// <summary>
    /// Subtracted from the character's position when it appears. For example, an offset of (0, 2,
    /// 0) places a character standing at y 5 at y 3.
    /// </summary>
    public Vector3 pos_offset;

    void Start()
    {
        foreach (Character character in characters)
        {
            if (character)
            {
                if (character.nav_agent)
                {
                    // The agent is switched off before the object is hidden, so it stays off while
                    // the character is moved on appearance and is switched back on only after the
                    // two-second wait.
                    character.nav_agent.enabled = false;
                }
                character.gameObject.SetActive(false);
            }
        }
        foreach (AIController ai_controller in ai_controllers)
        {
            if (ai_controller)
            {
                ai_controller.gameObject.SetActive(false);
            }
        }
    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (!IsPossible(other))
        {
            return;
        }

        OnTrigger();
    }

    protected override void Apply()
    {
        StartCoroutine("Appearance");
    }

    // character 를 m_TermMin ~ m_TermMax 의 딜레이 값을 줘서 소환한다.
    IEnumerator Appearance()
    {
        int nIndex = 0;
        while (nIndex < characters.Length)
        {
            Character character = characters[nIndex];
            AIController ai_controller = ai_controllers[nIndex++];
            StartCoroutine(Appearance(character, ai_controller));
            // The wait also follows the last launch. With three characters and terms of 1 to 2
            // seconds, End runs 3 to 6 seconds after Apply.
            yield return new WaitForSeconds(Random.Range(m_TermMin, m_TermMax));
        }

        End();
    }

    IEnumerator Appearance(Character character, AIController ai_controller)
    {
        if (character != null)
        {
            character.gameObject.SetActive(true);
            character.controller_move_info.gravity.y = 1.5f;
            Vector3 pos = character.cached_transform.position;
            character.cached_transform.position = pos - pos_offset;
            // The two-second wait starts from the frame after activation.
            yield return null;

            yield return new WaitForSeconds(2.0f);
            if (character.nav_agent)
            {
                character.nav_agent.enabled = true;
            }
            character.controller_move_info.gravity.y = -9.8f;
        }

        // The controller appears only after the character's wait. When the character slot is null,
        // it appears at once.
        if (ai_controller != null)
        {
            ai_controller.gameObject.SetActive(true);
        }
    }
}
