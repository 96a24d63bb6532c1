/*
 * Counts deaths among the listed characters and fires every listed trigger once die_count reaches
 * zero or less. Start subscribes to each character's On_Die, and OnDestroy removes those handlers.
 */
using UnityEngine;

public class TriggerCharacterDie : MonoBehaviour
{
    public Character[] characters;
    public int die_count;
    public TriggerControlledBase[] triggers;

    void Start()
    {
        int nSize = characters.Length;
        for (int i = 0; i < nSize; ++i)
        {
            if (characters[i] != null)
            {
                characters[i].On_Die += On_DieHandler;
            }
        }
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        int nSize = characters.Length;
        for (int i = 0; i < nSize; ++i)
        {
            if (characters[i] != null)
            {
                characters[i].On_Die -= On_DieHandler;
            }
        }
    }

    void On_DieHandler(Character defender, Character attacker)
    {
        // Every death decrements the count. With three characters and die_count 2, the triggers
        // fire on the second death and again on the third; one-shot triggers that have already
        // fired return early in OnTrigger.
        if (--die_count <= 0)
        {
            int nSize = triggers.Length;
            for (int i = 0; i < nSize; ++i)
            {
                triggers[i].OnTrigger();
            }
        }
    }
}
