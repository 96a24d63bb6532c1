using UnityEngine;

public class UIPackageMng : SingletonBase<UIPackageMng>
{
}
