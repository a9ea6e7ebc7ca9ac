using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Coroutine helpers.
/// </summary>
public static class CoHelper
{
    /// <summary>
    /// Lerps the float field or property named member of target from one value to another over the
    /// given seconds, a step each frame, and ends on the target value.
    /// </summary>
    public static IEnumerator LerpMember(float from, float to, float seconds, object target, string member)
    {
        for (float elapsed = 0f; elapsed < seconds; elapsed += Time.deltaTime)
        {
            SetMember(target, member, Mathf.Lerp(from, to, elapsed / seconds));
            yield return null;
        }
        SetMember(target, member, to);
    }

    private static void SetMember(object target, string member, float value)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        FieldInfo field = target.GetType().GetField(member, flags);
        if (field != null)
        {
            field.SetValue(target, value);
            return;
        }
        target.GetType().GetProperty(member, flags).SetValue(target, value, null);
    }
}
