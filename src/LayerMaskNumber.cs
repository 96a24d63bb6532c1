/*
 * Resolves the project's layer names to layer indices once in Awake and keeps them, with physics
 * masks built from them, as public fields. Other code can read them only after this singleton has
 * woken.
 */
using UnityEngine;

/// <summary>
/// The project's layers by name, and the physics masks built from them.
/// </summary>
public class LayerMaskNumber : SingletonBase<LayerMaskNumber>
{
    public int Default, AttackBox, Character, Col_Floor, Col_Wall_Fixed, Col_Wall_Virtual, Missile, Scope, Sight;
    public int UI_2D, UI_2D_Popup, UI_3D;

    public int physics_Background, physics_Character, physics_Col_Floor, physics_Col_Wall, physics_Obstacle;
    public int physics_Character_Point_Light, physics_BG_Point_Light;

    /// <summary>
    /// Turns a layer index into its one-bit mask. NameToLayer returns -1 for an unknown name, and
    /// that maps to 0, so a missing layer adds no bit rather than shifting by a negative count.
    /// Example: layer 9 gives 512.
    /// </summary>
    static int Mask(int layer)
    {
        return layer < 0 ? 0 : 1 << layer;
    }

    void Awake()
    {
        Default = LayerMask.NameToLayer("Default");
        AttackBox = LayerMask.NameToLayer("AttackBox");
        Character = LayerMask.NameToLayer("Character");
        Col_Floor = LayerMask.NameToLayer("Col_Floor");
        Col_Wall_Fixed = LayerMask.NameToLayer("Col_Wall_Fixed");
        Col_Wall_Virtual = LayerMask.NameToLayer("Col_Wall_Virtual");
        Missile = LayerMask.NameToLayer("Missile");
        Scope = LayerMask.NameToLayer("Scope");
        Sight = LayerMask.NameToLayer("Sight");
        UI_2D = LayerMask.NameToLayer("UI_2D");
        UI_2D_Popup = LayerMask.NameToLayer("UI_2D_Popup");
        UI_3D = LayerMask.NameToLayer("UI_3D");

        physics_Background = Mask(LayerMask.NameToLayer("Background"));
        physics_Character = Mask(Character);
        physics_Col_Floor = Mask(Col_Floor);
        // Fixed and virtual walls share one mask by OR-ing their bits.
        physics_Col_Wall = Mask(Col_Wall_Fixed) | Mask(Col_Wall_Virtual);
        physics_Obstacle = Mask(LayerMask.NameToLayer("Obstacle"));
        physics_Character_Point_Light = Mask(LayerMask.NameToLayer("Character_Point_Light"));
        physics_BG_Point_Light = Mask(LayerMask.NameToLayer("BG_Point_Light"));
    }
}
