using UnityEngine;


/// <summary>
/// One per object so the material is not destroyed twice.
/// </summary>
[DisallowMultipleComponent]
/// <summary>
/// 게임 오브젝트가 런타임에 생성했던 마테이리를
/// 물려 있는 게임 오브젝트의 파괴 시에 파괴시킨다.
/// </summary>
public class DestroyMaterial : MonoBehaviour
{
    private void OnDestroy()
    {
        Util.DestroyMaterial(renderer);
    }
}
