using UnityEngine;

/// <summary>
/// Base for visual components that animate themselves: Update2 runs every frame with
/// GetDeltaTime as its step. The editor-time ticking the name refers to is the editor's part;
/// in the game it is the ordinary frame loop.
/// </summary>
[ExecuteInEditMode]
public class UpdateInEditor : MonoBehaviour
{
    protected virtual void OnEnable()
    {
    }

    private void Update()
    {
        Update2();
    }

    /// <summary>
    /// Called every frame while the component is enabled.
    /// </summary>
    protected virtual void Update2()
    {
    }

    /// <summary>
    /// Seconds since the previous frame.
    /// </summary>
    protected float GetDeltaTime()
    {
        return Time.deltaTime;
    }
}
