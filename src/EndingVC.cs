using UnityEngine;

/// <summary>The ending screen (prefab SubView/Misc/EndingVC).</summary>
public class EndingVC : BaseObject
{
}
