/// <summary>
/// The table files' name for the wire vector JalbeRix.Struct._VECTOR3: same fields, conversions and layout.
/// </summary>
public class VECTOR3 : JalbeRix.Struct._VECTOR3
{
}
