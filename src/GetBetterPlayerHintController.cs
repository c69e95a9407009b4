using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Utils.I2Utils;

/// <summary>
/// Empty component with no behaviour of its own.
/// </summary>
public class GetBetterPlayerHintController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
